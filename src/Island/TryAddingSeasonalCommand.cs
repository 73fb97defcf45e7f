/*
 * Adds an iso item to the seasonal collection and, only when that add is refused, tries it as the
 * season's reward instead.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    public class TryAddingSeasonalCommand : ICommand
    {
        private readonly IsoItemState isoItem;

        public TryAddingSeasonalCommand(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
        }

        [Inject]
        public SeasonalStateService SeasonalStateService { private get; set; }

        public void Execute()
        {
            if (!this.SeasonalStateService.TryAddIsoItemToCollection(this.isoItem))
            {
                this.SeasonalStateService.TryAddReward(this.isoItem);
            }
        }
    }
}
