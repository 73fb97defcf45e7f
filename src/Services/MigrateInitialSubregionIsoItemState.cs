/*
 * Migration that places an item with id "301" at the origin of every subregion in the injected
 * region configs, taking both coordinates from the region's origin.
 */
using strange.extensions.injector.api;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class MigrateInitialSubregionIsoItemState : IMigration
    {

        [Inject]
        public RegionConfigService RegionConfigService {private get; set;}
        public void Migrate(GameState gameState)
        {
            foreach (RegionConfig region in RegionConfigService.Configs)
            {
                if(region.IsSubregion()) {
                    IsoItemState isoItemState = new IsoItemState {
                        Id = "301",
                        Origin = new IntVector(region.Origin.X, region.Origin.Y)
                    };
                    // Items are appended without looking for an existing one, so the command's
                    // migration version is what keeps this from running twice on the same state.
                    gameState.UserState.IsoItemState.Add(isoItemState);
                }
            }
        }
    }
}
