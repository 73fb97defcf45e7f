/*
 * Records an error-analytics breadcrumb, then initialises the injected IAdjustService, whose
 * implementation is chosen by the dependency bindings.
 */
namespace Alsanor.Adv5.Start
{
    using Core;
    using Services;
    using UnityEngine;

    public class InitAdjustServiceCommand : ICommand
    {
        [Inject]
        public IAdjustService AdjustService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public void Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("init Adjust");
            AdjustService.Init();
        }
    }
}
