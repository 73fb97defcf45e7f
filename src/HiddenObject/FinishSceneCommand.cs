/*
 * Ends a hidden-object round and records its results. Execute ends the session, finalizes scoring
 * and sends the scene-end funnel event. It then captures the scene's star count and the player's
 * total stars. Inside one GameStateService.Save callback it records the score and clue, works out
 * whether a star was gained, and pays out coins, chest rewards, a box and iso-item unlocks. After
 * that it updates the chapter highscore and sends end-of-round and adventure-unlock tracking. The
 * star counts are captured before the save so the callback can compare old and new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.UnityFramework;
using NLog;

namespace Alsanor.Adv5.HiddenObject
{
    public class FinishSceneCommand : ICommand
    {
        private readonly Log Log = Log.Logger<FinishSceneCommand>();

        /// <summary>
        /// Scene ids that produce a scene-end funnel event. Scenes not listed here send no funnel
        /// event, because SendFunnelSceneEndTracking checks ContainsKey first.
        /// </summary>
        private static readonly Dictionary<string, FunnelTrackingStep> hoSceneEndFunnelSteps = new Dictionary<string, FunnelTrackingStep>
        {
            { "001-01", FunnelTrackingStep.FirstHoSceneEnd },
            { "001-02", FunnelTrackingStep.SecondHoSceneEnd },
            { "001-03", FunnelTrackingStep.ThirdHoSceneEnd },
            { "001-04", FunnelTrackingStep.FourthHoSceneEnd },
            { "001-05", FunnelTrackingStep.FifthHoSceneEnd },
            { "002-01", FunnelTrackingStep.SixthHoSceneEnd },
        };

        [Inject]
        public SceneScoring SceneScoring { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public CurrencyStateService CurrencyStateService { private get; set; }

        [Inject]
        public HiddenObjectSession Session { private get; set; }

        [Inject]
        public SceneStateService SceneStateService { private get; set; }

        [Inject]
        public SceneConfigService SceneConfigService { private get; set; }

        [Inject]
        public StarBoxStateService StarBoxStateService { private get; set; }

        [Inject]
        public CacheStateService UserStateCacheService { private get; set; }

        [Inject]
        public IsoItemConfigService IsoItemConfigService { private get; set; }

        [Inject]
        public ITrackingService TrackingService { private get; set; }

        [Inject]
        public ChapterStateService ChapterStateService { private get; set; }

        public void Execute()
        {
            // Ends the session first. PointerClickCommand and PauseHiddenObjectGameplayCommand
            // both check Session.FinishedScene before they act.
            Session.FinishScene();

            // Scoring is finalized before anything reads GetTotalScore, TotalCoins or GetDuration
            // below.
            SceneScoring.Finish();
            SendFunnelSceneEndTracking();
            
            SceneState scene = Session.Scene;
            // Both counts are read before the save changes scene state. For example, if the scene
            // had 2 stars and FinishHiddenObjectScene raises it to 3, HasUnlockedStar becomes
            // true. If TotalStars goes from 10 to 11, UnlockIsoItems(10, 11) runs.
            int oldStarsCount = scene.Stars;
            int oldTotalStars = SceneStateService.TotalStars;

            GameStateService.Save(() =>
            {
                SceneStateService.FinishHiddenObjectScene(scene, SceneScoring.GetTotalScore(), Session.HasFoundClue);
                // Must be set before RewardBox, which only adds a box when this is true.
                // SendEndOfRoundTracking also reads it.
                Session.HasUnlockedStar = oldStarsCount != scene.Stars;

                int currentTotalStars = SceneStateService.TotalStars;

                RewardCoins();
                RewardChests();
                // Box rewards depend on the star and mastery state that FinishHiddenObjectScene
                // just wrote.
                RewardBox();

                UnlockIsoItems(oldTotalStars, currentTotalStars);
            });


            // Runs after the Save call, using the scene state the save callback changed.
            ChapterStateService.UpdateHighscore(scene);
            SendEndOfRoundTracking();
            SendFirstAdventureSceneUnlockTracking();

            Log.Info("Finished scene: {0}, stars: {1}, mastery: {2}, clues: {3}",
                scene.Id,
                scene.Stars,
                scene.MasteryToNextStar,
                scene.Clues);
        }

        private void RewardCoins()
        {
            // Adds the coin total from the finished scoring as one amount.
            CurrencyStateService.AddCurrency(SceneScoring.TotalCoins());
        }

        /// <summary>
        /// Claims every chest assigned during scene preparation. A scene only finishes once all
        /// items are found, so every chest item has been collected by now.
        /// </summary>
        private void RewardChests()
        {
            foreach (ChestAndReward chestAndReward in Session.ItemsWithChests.Values)
            {
                chestAndReward.Reward.Claim();
            }
        }

        private void UnlockIsoItems(int previousTotalStars, int totalStars)
        {
            // Asks for the shop items whose star requirement falls between the old and new player
            // star totals. Each one is marked unlocked in the user state cache.
            IEnumerable<IsoItemConfig> isoItemConfigs = IsoItemConfigService.GetShopConfigsInRange(previousTotalStars, totalStars);
            foreach (IsoItemConfig isoItemConfig in isoItemConfigs)
            {
                UserStateCacheService.AddUnlockedIsoItem(isoItemConfig.Id);
            }
        }

        private void RewardBox()
        {
            if (Session.HasUnlockedStar)
            {
                // Checked after the finish is recorded: a scene that has just become mastered gets
                // a MasteryBox instead of a StarBox. Exactly one box is added.
                BoxType boxType = Session.Scene.IsMastered() ? BoxType.MasteryBox : BoxType.StarBox;
                StarBoxStateService.Add(boxType, 1);
                // E1 and E2 report the player's StarBox and MasteryBox counts after the new box
                // was added.
                Dictionary<string, object> eventParams = new Dictionary<string, object>
                {
                    { TrackingKeys.StarBox.IType, boxType == BoxType.StarBox ? TrackingValues.StarBox.Star : TrackingValues.StarBox.Mastery },
                    { TrackingKeys.StarBox.UserAction, TrackingValues.StarBox.Obtain },
                    { TrackingKeys.Purchase.E1, StarBoxStateService.GetAmount(BoxType.StarBox) },
                    { TrackingKeys.Purchase.E2, StarBoxStateService.GetAmount(BoxType.MasteryBox) },
                };
                TrackingService.Track(TrackingId.StarBox, eventParams);
            }
        }

        private void SendFunnelSceneEndTracking()
        {
            if (hoSceneEndFunnelSteps.ContainsKey(Session.Scene.Id))
            {
                // Funnel steps come from the fixed map above, keyed by scene id.
                TrackingService.TrackFunnel(hoSceneEndFunnelSteps[Session.Scene.Id]);
            }
        }

        private void SendFirstAdventureSceneUnlockTracking()
        {
            // Reads the unlock star requirement from the config of scene "001-06".
            SceneConfig config = SceneConfigService.GetConfig("001-06");

            // Exact equality: the event fires whenever a round ends with TotalStars equal to that
            // requirement, and not when the total is above or below it.
            if (SceneStateService.TotalStars == config.Unlock.Stars)
                TrackingService.TrackFunnel(FunnelTrackingStep.FirstAdvSceneUnlock);
        }

        private void SendEndOfRoundTracking()
        {
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams[TrackingKeys.Score] = SceneScoring.GetTotalScore();
            // Outcome is always 1 because this command only runs when a round is completed.
            eventParams[TrackingKeys.Outcome] = 1;
            eventParams[TrackingKeys.Duration] = SceneScoring.GetDuration();
            eventParams[TrackingKeys.SWon] = Session.HasUnlockedStar ? 1 : 0;
            eventParams[TrackingKeys.Clue] = Session.HasFoundClue ? 1 : 0;
            // Counts every item the session holds for this round, including the clue when one was
            // inserted.
            eventParams[TrackingKeys.Mobj] = Session.AllItems.Count();
            eventParams[TrackingKeys.Hint] = SceneScoring.TotalHintsUsed;
            eventParams[TrackingKeys.LevelStars] = Session.Scene.Stars;
            eventParams[TrackingKeys.PerfectRound] = Session.EarnsPerfectBonus ? 1 : 0;

            TrackingService.Track("eor", eventParams);
        }
    }
}
