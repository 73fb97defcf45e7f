/*
 * Starts the garden chairs upgrade timer during the funnel and refreshes the island tooltips. It
 * finishes at once by returning an empty coroutine.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Tutorial
{
    public class SetGardenChairsTimerCommand : ICommandAsync
    {
        [Inject]
        public IsoItemStateService IsoItemStateService { private get; set; }
        [Inject]
        public IScheduler Scheduler { private get; set; }
        [Inject]
        public IGameStateService GameStateService { private get; set; }
        [Inject]
        public IsoItemConfigService IsoItemConfigService { private get; set; }
        [Inject]
        public IslandTooltipsController IslandTooltipsController { private get; set; }

        public System.Collections.IEnumerator Execute()
        {
            GameStateService.Save(() =>
            {
                // The timer targets the most recently added iso item. It ends GardenChairsEndTimer
                // seconds after the scheduler's current UTC time. It is set inside the callback
                // passed to GameStateService.Save.
                IsoItemStateService.LastAddedIsoItem()
                    .StartUpgradeTimer(Scheduler.UtcNow.AddSeconds(FunnelConstants.GardenChairsEndTimer));
            });

            IslandTooltipsController.Refresh();
            return Coroutines.Coroutines.Empty();
        }
    }
}
