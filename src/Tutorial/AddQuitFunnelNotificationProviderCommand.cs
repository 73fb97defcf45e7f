/*
 * Creates a quit-funnel notification provider through the injection factory and adds it to the
 * local notification service when executed.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
    public class AddQuitFunnelNotificationProviderCommand : ICommand
    {
        [Inject] public LocalNotificationService LocalNotificationService { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }

        public void Execute()
        {
            LocalNotificationService.AddProvider(InjectionFactory.Create<QuitFunnelNotificationProvider>());
        }
    }
}
