/*
 * Tracks the highest flower count the player has reached and reports level-ups when it rises. Init
 * stores the state and, inside GameStateService.Save, raises the maximum to the flowers counted by
 * IsoItemStateService when they exceed it. UpdateMaxFlowers sends a level-up event for each scene
 * config in the crossed flower range, plus a funnel step for the scene ids listed in the table at
 * the end.
 */
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
    public class FlowerStateService
    {
        private FlowerState flowerState;
        private int previousMaxFlowers;

        [Inject]
        public IsoItemStateService IsoItemStateService { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public SceneConfigService SceneConfigService { private get; set; }

        [Inject]
        public ITrackingService TrackingService { private get; set; }

        public int MaxFlowers
        {
            get { return flowerState.MaxFlowers; }
        }

        public int PreviousMaxFlowers
        {
            // A stored 0 means no update has run yet, so the current maximum is reported instead.
            get { return previousMaxFlowers != 0 ? previousMaxFlowers : MaxFlowers; }
            private set { previousMaxFlowers = value; }
        }

        public void Init(FlowerState flowerState)
        {
            this.flowerState = flowerState;

            int currentFlowers = IsoItemStateService.GetCurrentFlowers();
            if (currentFlowers > MaxFlowers)
            {
                GameStateService.Save(() =>
                {
                    UpdateMaxFlowers(currentFlowers);
                });
            }
        }

        public void UpdateMaxFlowers(int newMaxflowers)
        {
            // Recorded before the comparison, so a call that does not raise the maximum still
            // makes the previous value equal the current one.
            PreviousMaxFlowers = MaxFlowers;

            if (newMaxflowers > MaxFlowers)
            {
                IEnumerable<SceneConfig> sceneConfigsInFlowerRange = SceneConfigService.GetConfigsInFlowersRange(MaxFlowers, newMaxflowers);

                foreach (SceneConfig sceneConfig in sceneConfigsInFlowerRange)
                {
                    TrackLevelUp(sceneConfig);
                }

                // Written only after the tracking loop and only for an increase, so the maximum
                // never goes down.
                flowerState.MaxFlowers = newMaxflowers;
            }
        }

        private void TrackLevelUp(SceneConfig sceneConfig)
        {
            var levelUpParameters = new Dictionary<string, object>
            {
                { TrackingKeys.LevelUp.JLevel, sceneConfig.GetGlobalSceneNumber() }
            };

            TrackingService.Track(TrackingId.LevelUp, levelUpParameters);

            if (hoSceneUnlockFunnelSteps.ContainsKey(sceneConfig.SceneId))
                TrackingService.TrackFunnel(hoSceneUnlockFunnelSteps[sceneConfig.SceneId], false);
        }

        /// <summary>
        /// Scene ids not listed here send only the level-up event.
        /// </summary>
        private static readonly Dictionary<string, FunnelTrackingStep> hoSceneUnlockFunnelSteps = new Dictionary<string, FunnelTrackingStep>
        {
            {"001-03", FunnelTrackingStep.ThirdHoSceneUnlock},
            {"001-04", FunnelTrackingStep.FourthHoSceneUnlock},
            {"001-05", FunnelTrackingStep.FifthHoSceneUnlock},
            {"002-01", FunnelTrackingStep.SixthHoSceneUnlock}
        };
    }
}
