/*
 * Hides the energy discount funnel at once by calling HideImmediately on the injected funnel
 * controller.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Tutorial;

namespace Alsanor.Adv5.SceneBrowser
{
    public class HideEnergyDiscountFunnelCommand : ICommand
    {
        [Inject]
        public FunnelEnergyDiscountController FunnelEnergyDiscountController { private get; set; }

        public void Execute()
        {
            FunnelEnergyDiscountController.HideImmediately();
        }
    }
}
