using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.OutOfEnergy
{
    /// <summary>
    /// Grants an energy offer: an extension raises the maximum energy first, then the refill adds
    /// the maximum times the offer's refill. Runs inside the caller's save.
    /// </summary>
    public class ClaimEnergyOfferCommand : ICommand
    {
        private readonly EnergyOfferConfig config;

        public ClaimEnergyOfferCommand(EnergyOfferConfig config)
        {
            this.config = config;
        }

        [Inject] public EnergyStateService EnergyStateService { private get; set; }

        public void Execute()
        {
            if (config.IsEnergyExtension())
            {
                EnergyStateService.ExtendEnergy(config);
            }

            EnergyStateService.AddEnergy(EnergyStateService.EnergyState.MaxEnergy * config.Refill);
        }
    }
}
