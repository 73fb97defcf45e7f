/*
 * Clears all local notification providers, including any added during the funnel, before
 * InitProviders sets them up again.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
    public class ResetNotificationProvidersCommand : ICommand
    {
        [Inject] public LocalNotificationService LocalNotificationService { private get; set; }

        public void Execute()
        {
            LocalNotificationService.ClearProviders();
            LocalNotificationService.InitProviders();
        }
    }
}
