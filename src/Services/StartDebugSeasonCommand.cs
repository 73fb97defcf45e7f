/*
 * Starts a seasonal event from a given season id for debugging. It looks up that season's config,
 * resets the seasonal state to it inside a GameStateService.Save callback, then forces a save and
 * returns that save's future.
 */
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    public class StartDebugSeasonCommand : IResultCommand<Future<bool>>
    {
        [Inject]
        public SeasonalConfigService SeasonalConfigService { private get; set; }

        [Inject]
        public SeasonalStateService SeasonalStateService { private get; set; }

        [Inject]
        public IScheduler Scheduler { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        private readonly string debugSeason;

        public StartDebugSeasonCommand(string debugSeason)
        {
            this.debugSeason = debugSeason;
        }

        public Future<bool> Execute()
        {
            SeasonalState seasonalState = SeasonalStateService.SeasonalState;
            SeasonalConfig config = SeasonalConfigService.GetConfig(debugSeason);
            GameStateService.Save(() =>
            {
                seasonalState.Id = config.Id;
                seasonalState.StartTime = Scheduler.UtcNow;
                // The season runs for five hours from now, and the items and currency collected so
                // far are cleared.
                seasonalState.EndTime = Scheduler.UtcNow.AddHours(5);
                seasonalState.CollectedIsoItems.Clear();
                seasonalState.CollectedCurrency = 0;
                seasonalState.Config = config;
            });
            return GameStateService.ForceSaveGameState();
        }
    }
}
