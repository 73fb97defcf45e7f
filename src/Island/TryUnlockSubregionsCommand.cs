using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// After a region's clouds are gone, the subregions next to it that are no longer surrounded
    /// by clouds or the island's edge are cleared as well.
    /// </summary>
    public class TryUnlockSubregionsCommand : ICommand
    {
        private readonly IsoItemState region;

        public TryUnlockSubregionsCommand(IsoItemState region)
        {
            this.region = region;
        }

        [Inject] public GridMap GridMap { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }

        public void Execute()
        {
            var subregions = GridMap.FindAdjacentSubregions(region)
                .Where(subregion => subregion != region && !GridMap.IsRegionSurrounded(subregion))
                .ToList();

            foreach (IsoItemState subregion in subregions)
            {
                InjectionFactory.Create<RemoveRegionCommand>(subregion).Execute();
            }
        }
    }
}
