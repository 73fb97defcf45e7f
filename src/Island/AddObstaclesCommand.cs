/*
 * Draws obstacle configs and spots from one seeded System.Random and gives each obstacle up to
 * AttemptsPerObstacle tries at a spot. At the first free spot it records the obstacle in item
 * state, on the grid, as a view and with a tooltip. An obstacle whose tries all fail is left out,
 * so a region can end up with fewer obstacles than the computed count.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Scatters obstacles over a region whose clouds were just cleared: one obstacle per
    /// TilesPerObstacle tiles of the region, each on free ground. The choice of obstacles and
    /// spots is seeded by the region's origin, so a region always gets the same obstacles.
    /// </summary>
    public class AddObstaclesCommand : ICommand
    {
        private const int TilesPerObstacle = 50;
        private const int AttemptsPerObstacle = 20;

        private readonly IsoItemState region;

        public AddObstaclesCommand(IsoItemState region)
        {
            this.region = region;
        }

        [Inject] public RegionConfigService RegionConfigService { private get; set; }
        [Inject] public IsoItemConfigService IsoItemConfigService { private get; set; }
        [Inject] public IsoItemStateService IsoItemStateService { private get; set; }
        [Inject] public GridMap GridMap { private get; set; }
        [Inject] public IsoItemViewFactory IsoItemViewFactory { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }

        public void Execute()
        {
            List<IsoItemConfig> obstacles = IsoItemConfigService.GetConfigsByCategory(IsoItemCategory.Obstacle);
            if (obstacles.Count == 0)
            {
                return;
            }

            RegionConfig regionConfig = RegionConfigService.ConfigAt(region.Origin);
            // The seed mixes both coordinates, e.g. origin (3, 7) gives 3 * 1000 + 7 = 3007.
            var random = new System.Random(regionConfig.Origin.X * 1000 + regionConfig.Origin.Y);
            // Integer division: a region of size 20 has 400 tiles and gets 8 obstacles, while one
            // of size 7 has 49 tiles and gets none.
            int count = regionConfig.Size * regionConfig.Size / TilesPerObstacle;

            for (int i = 0; i < count; i++)
            {
                // The config is chosen once per obstacle, before its tries, so a failed obstacle
                // is skipped rather than swapped for a smaller one.
                IsoItemConfig config = obstacles[random.Next(obstacles.Count)];
                for (int attempt = 0; attempt < AttemptsPerObstacle; attempt++)
                {
                    // Next(n) returns 0 to n - 1, so the whole item stays inside the region: for
                    // region size 20 and item size 3, offsets run 0 to 17 and the item reaches
                    // offset 19 at most.
                    var position = new IntVector(
                        regionConfig.Origin.X + random.Next(regionConfig.Size - config.Size + 1),
                        regionConfig.Origin.Y + random.Next(regionConfig.Size - config.Size + 1));

                    if (GridMap.CanPlace(position, config.Size))
                    {
                        Add(config, position);
                        break;
                    }
                }
            }
        }

        private void Add(IsoItemConfig config, IntVector position)
        {
            IsoItemState obstacle = IsoItemStateService.CreateIsoItemFromConfig(config, position);
            IsoItemStateService.Add(obstacle);
            // Placing on the grid at once makes the CanPlace checks of later obstacles see this
            // one.
            GridMap.Place(obstacle);
            IsoItemViewFactory.Create(obstacle);
            IslandTooltipsController.CreateTooltip(obstacle);
        }
    }
}
