/*
 * Records a breadcrumb, then hands the bound back-button service to
 * LifeCycleService.RegisterService rather than calling anything on the service directly.
 */
namespace Alsanor.Adv5.Start
{
    using Core;
    using Services;
    using UnityEngine;

    public class InitBackButtonService : ICommand
    {
        [Inject]
        public IBackButtonService BackButtonService { private get; set; }

        [Inject]
        public LifeCycleService LifeCycleService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public void Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("init back button service");
            LifeCycleService.RegisterService(BackButtonService);
        }
    }
}
