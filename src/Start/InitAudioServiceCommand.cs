/*
 * Records a breadcrumb, then initialises the audio service and after it the audio registry; both
 * are singletons from the dependency bindings.
 */
namespace Alsanor.Adv5.Start
{
    using Core;
    using Services;
    using UnityEngine;

    public class InitAudioServiceCommand : ICommand
    {
        [Inject]
        public AudioService AudioService { private get; set; }

        [Inject]
        public AudioRegistry AudioRegistry { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public void Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("init audio service");
            AudioService.Init();
            AudioRegistry.Init();
        }
    }
}
