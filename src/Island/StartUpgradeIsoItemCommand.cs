using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Starts building or upgrading an item: the materials of its current level are used up and
    /// the level's upgrade timer starts; items built with scaffolding get it now.
    /// </summary>
    public class StartUpgradeIsoItemCommand : ICommand
    {
        private readonly IsoItemState isoItem;

        public StartUpgradeIsoItemCommand(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
        }

        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public MaterialStateService MaterialStateService { private get; set; }
        [Inject] public IScheduler Scheduler { private get; set; }
        [Inject] public IslandConstructionController IslandConstructionController { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }

        public void Execute()
        {
            GameStateService.Save(() =>
            {
                MaterialStateService.Consume(isoItem.CurrentLevelConfig().RequiredMaterials);
                isoItem.StartUpgradeTimer(Scheduler.UtcNow.AddSeconds(isoItem.GetUpgradeDuration()));
            });

            if (isoItem.UsesConstruction())
            {
                IslandConstructionController.AddConstruction(isoItem);
            }

            IslandTooltipsController.Refresh();
        }
    }
}
