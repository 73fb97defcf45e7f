using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Start
{
    /// <summary>
    /// Applies the changes support has made to the player's game through the admin tool; a changed
    /// game state needs a hard reload before the start goes on.
    /// </summary>
    public class ApplyAdminToolCommandsCommand : IResultCommandAsync<BootstrapState>
    {
        [Inject]
        public IAdminToolService AdminToolService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public IEnumerator<BootstrapState> Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("apply admin tool commands");
            return AdminToolService.ApplyPendingCommands()
                .ContinueWith((bool changed) => changed ? BootstrapState.PendingHardReload : BootstrapState.Continue);
        }
    }
}
