/*
 * Records an error-analytics breadcrumb, then initialises the client configuration service, a
 * singleton bound in BindConfigServices.
 */
namespace Alsanor.Adv5.Start
{
    using Core;
    using Services;
    using UnityEngine;

    public class InitClientConfigServiceCommand : ICommand
    {
        [Inject]
        public ClientConfigService ClientConfigService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public void Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("init client config service");

            ClientConfigService.Init();
        }
    }
}
