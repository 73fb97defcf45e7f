using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// Opens the energy discount popup, which is loaded with the scene browser.
    /// </summary>
    public class ShowEnergyDiscountPopupCommand : ICommand
    {
        [Inject] public EnergyDiscountPopupController EnergyDiscountPopupController { private get; set; }

        public void Execute()
        {
            EnergyDiscountPopupController.Show();
        }
    }
}
