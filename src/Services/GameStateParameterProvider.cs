/*
 * Fills a tracking dictionary with a snapshot of the player's state from the injected services.
 * This covers currencies, energy, chapter, scene count and last scene, stars, flowers, the cost of
 * the next unlock, the last started round, rounds played and the config version. Every key is
 * written through the indexer, so existing values are overwritten and no duplicate-key error
 * occurs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Tracking.Parameters;

namespace Alsanor.Adv5.Services
{
    public class GameStateParameterProvider : IParameterProvider
    {
        [Inject]
        public CurrencyStateService CurrencyStateService { private get; set; }
        [Inject]
        public SceneStateService SceneStateService { private get; set; } 
        [Inject]
        public SceneConfigService SceneConfigService { private get; set; }
        [Inject]
        public EnergyStateService EnergyStateService { private get; set; }
        [Inject]
        public FlowerStateService FlowerStateService { private get; set; }
        [Inject]
        public CacheStateService CacheStateService { private get; set; }
        [Inject]
        public TrackingSession TrackingSession { private get; set; }
        [Inject]
        public ConfigVersionService ConfigVersionService { private get; set; }

        public void AddParametersTo(Dictionary<string, object> data)
        {
            var currencyState = CurrencyStateService.GetCurrencyStateSnapshot();
            var latestChapterNumber = SceneStateService.GetLatestChapterNumber();
            // Given the current flower maximum, this returns the next scene still to unlock, or
            // null when none is left; the Prnext line turns null into 0.
            var nextUnlockableScene = SceneConfigService.GetNextUnlockableConfig(FlowerStateService.MaxFlowers);

            data[TrackingKeys.Soc] = currencyState.Coins;
            data[TrackingKeys.Hac] = currencyState.Diamonds;
            data[TrackingKeys.Energy] = EnergyStateService.EnergyState.CurrentEnergy;
            data[TrackingKeys.Chpit] = latestChapterNumber;
            // Lvl is the number of scene states. Lvln is the id of the last one, or an empty
            // string when there are none.
            data[TrackingKeys.Lvl] = SceneStateService.Scenes.Count();
            data[TrackingKeys.Lvln] = SceneStateService.Scenes.LastOrDefault() == null ? string.Empty : SceneStateService.Scenes.LastOrDefault().Config.SceneId;
            data[TrackingKeys.Star] = SceneStateService.TotalStars;
            data[TrackingKeys.Prestige] = FlowerStateService.MaxFlowers;
            data[TrackingKeys.Prnext] = nextUnlockableScene == null ? 0 : nextUnlockableScene.Unlock.Flowers;
            // Before any scene has started in this session, both round fields fall back to 0 and
            // an empty string.
            data[TrackingKeys.Rlvl] = TrackingSession.LastStartedScene == null ? 0 : TrackingSession.LastStartedScene.Config.ToTrackingIndex();
            data[TrackingKeys.Rlvln] = TrackingSession.LastStartedScene == null ? String.Empty : TrackingSession.LastStartedScene.Config.SceneId;
            data[TrackingKeys.Trounds] = CacheStateService.TotalScenesPlayed();
            // Uses a literal key that has no TrackingKeys constant.
            data["cvn"] = ConfigVersionService.CurrentConfigVersion();

	        // eoc is added, as 1, only at end of content; otherwise the key is left out rather
	        // than set to 0.
	        if (SceneStateService.IsEndOfContent ())
	        {
		        data[TrackingKeys.EndOfContent] = 1;
	        }

	    }
    }
}
