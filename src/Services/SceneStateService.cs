/*
 * Manages the dictionary of unlocked scenes passed to Init. It attaches configs, keeps the running
 * star total, applies scene results and decides which scene may unlock next. Hidden object results
 * add mastery points that turn into stars, while adventure scenes are set straight to the
 * completed clue value. Unlocking is checked in order: chapter availability, then the previous
 * scene's clues, then flowers or chapter stars. The latest unlocked scene is taken as the last one
 * Scenes yields, and the chapter and end-of-content checks build on it.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class SceneStateService
    {
        [Inject]
        public SceneConfigService SceneConfigService { get; set; }

        [Inject]
        public FlowerStateService FlowerStateService { get; set; }

        [Inject]
        public CacheStateService CacheStateService { get; set; }

        [Inject]
        public TrackingSession TrackingSession { private get; set; }

        [Inject]
        public ChapterConfigService ChapterConfigService { private get; set; }

        public IEnumerable<SceneState> Scenes
        {
            get
            {
                return scenes.Values;
            }
        }

        /// <summary>
        /// Summed once in Init and afterwards raised only by TryToRewardStars.
        /// </summary>
        public virtual int TotalStars { get; private set; }

        private GameStateDictionary<string, SceneState> scenes;

        public void Init(GameStateDictionary<string, SceneState> sceneState)
        {
            scenes = sceneState;
            foreach(var item in scenes)
            {
                // Config is not saved with a scene, so each loaded scene gets its config here.
                item.Value.Config = SceneConfigService.GetConfig(item.Key);
            }

            TotalStars = GetTotalStars(Scenes);
        }

        public void FinishHiddenObjectScene(SceneState scene, long totalScore, bool hasFoundClue = false, long progressionBoosterScore = 0)
        {
            // Booster points count toward stars but not toward the high score below.
            scene.MasteryToNextStar += totalScore + progressionBoosterScore;
            TryToRewardStars(scene);

            if(scene.Highscore < totalScore)
            {
                scene.Highscore = totalScore;
            }

            if(hasFoundClue)
            {
                scene.Clues++;
                CacheStateService.ClueFound();
            }

            TrackingSession.Finish();
            CacheStateService.SceneFinished();
        }

        public void FinishAdventureScene(string sceneId)
        {
            var scene = scenes[sceneId];
            // An adventure scene finishes in one step, by setting its clues to the completed
            // marker that IsMastered and PreviousSceneHasClues check.
            scene.Clues = SceneConstants.AdventureSceneCompletedCluesValue;

            TrackingSession.Finish();
            CacheStateService.SceneFinished();
        }

        public void Unlock(string sceneId)
        {
            var sceneConfig = SceneConfigService.GetConfig(sceneId);
            Unlock(sceneConfig);
        }

        public void Unlock(SceneConfig sceneConfig)
        {
            var sceneState = new SceneState();
            sceneState.Id = sceneConfig.SceneId;
            // Explicit zeros replace the 5 stars and 2 clues that a new SceneState starts with.
            sceneState.Stars = 0;
            sceneState.Clues = 0;
            sceneState.MasteryToNextStar = 0;
            sceneState.Highscore = 0;
            sceneState.Config = sceneConfig;
            scenes.Add(sceneConfig.SceneId, sceneState);
        }

        public bool CanBeUnlocked(string sceneId)
        {
            var config = SceneConfigService.GetConfig(sceneId);
            return CanBeUnlocked(config);
        }

        public bool CanBeUnlocked(SceneConfig config)
        {
            // The checks stop at the first one that fails: chapter first, then previous scene,
            // then flowers or stars.
            if (!ChapterConfigService.IsChapterAvailable(config.ChapterNumber))
            {
                return false;
            }

            if(!PreviousSceneHasClues(config))
            {
                return false;
            }

            return HasEnoughFlowersOrStars(config);
        }

        public bool HasUnlocked(string sceneId)
        {
            return scenes.ContainsKey(sceneId);
        }

        public bool HasNewScene()
        {
            // Only the scene after the latest unlocked one is considered, and with no scene
            // unlocked the answer is false.
            SceneState latestUnlockedScene = Scenes.LastOrDefault();
            if (latestUnlockedScene != null)
            {
                var nextScene = SceneConfigService.GetNextConfig(latestUnlockedScene.Config);
                return nextScene != null && CanBeUnlocked(nextScene);
            }
            
            return false;
        }

        public SceneConfig GetSceneToUnlock()
        {
            SceneState latestUnlockedScene = Scenes.LastOrDefault();
            
            if (latestUnlockedScene != null)
            {
                var nextScene = SceneConfigService.GetNextConfig(latestUnlockedScene.Config);
                return nextScene == null || !CanBeUnlocked(nextScene) ? null : nextScene;
            }
            
            return null;
        }

        public int GetLatestChapterNumber()
        {
            SceneState latestUnlockedScene = Scenes.LastOrDefault();
            return latestUnlockedScene == null ? 1 : latestUnlockedScene.Config.ChapterNumber;
        }

        public int GetLatestSceneNumber()
        {
            SceneState latestUnlockedScene = Scenes.LastOrDefault();

            int latestScene = latestUnlockedScene == null ? 1 : latestUnlockedScene.Config.GetSceneNumber();
            return UnityEngine.Mathf.Clamp(latestScene, 1, SceneConstants.MaxScenesPerChapter);
        }

        public SceneState GetScene(string sceneId)
        {
            return HasUnlocked(sceneId) ? scenes[sceneId] : null;
        }

        public float GetChapterProgress(int chapterNumber)
        {
            float collectedStars = GetStarsInChapter(chapterNumber);
            // The denominator leaves out one scene per chapter. With 6 scenes and 5 stars each it
            // is 25, so 10 collected stars give 0.4.
            float availableStars = (SceneConstants.MaxScenesPerChapter - 1) * SceneConstants.MaxStarsPerScene;

            return collectedStars / availableStars;
        }

        public int GetStarsInChapter(int chapterNumber)
        {
            List<SceneConfig> sceneConfigsInChapter = SceneConfigService.GetConfigs(chapterNumber);
            int stars = 0;
            foreach (var sceneConfig in sceneConfigsInChapter)
            {
                if(scenes.ContainsKey(sceneConfig.SceneId))
                {
                    stars += scenes[sceneConfig.SceneId].Stars;
                }
            }

            return stars;
        }

        public bool IsIsoItemUnlocked(IsoItemConfig isoItemConfig)
        {
            // Needs enough total stars and a required chapter no later than the latest unlocked
            // one.
            return isoItemConfig.Unlock.Stars <= TotalStars && !(isoItemConfig.Unlock.Chapter > GetLatestChapterNumber());
        }

        public bool PreviousSceneHasClues(SceneConfig config)
        {
            SceneConfig previousSceneConfig = SceneConfigService.GetPreviousConfig(config);
            // A scene with no predecessor has nothing to wait for.
            if(previousSceneConfig == null)
            {
                return true;
            }

            // A hidden object predecessor must be unlocked with all its clues found, and an
            // adventure predecessor must be unlocked and completed.
            if(previousSceneConfig.IsHiddenObjectScene)
            {
                return scenes.ContainsKey(previousSceneConfig.SceneId) && !(scenes[previousSceneConfig.SceneId].Clues < previousSceneConfig.TotalClues);
            }
            else
            {
                return scenes.ContainsKey(previousSceneConfig.SceneId) && scenes[previousSceneConfig.SceneId].Clues == SceneConstants.AdventureSceneCompletedCluesValue;
            }
        }

        public bool HasEnoughFlowersOrStars(SceneConfig config)
        {
            // Hidden object scenes unlock by the flower maximum, and other scenes by the stars
            // collected in their own chapter.
            if(config.IsHiddenObjectScene)
            {
                return FlowerStateService.MaxFlowers >= config.Unlock.Flowers;
            }

            var collectedStars = GetStarsInChapter(config.ChapterNumber);
            return collectedStars >= config.Unlock.Stars;
        }

        public bool HasMasteredAdventureScene(int chapterNumber)
        {
            // The adventure scene id is the chapter number padded to three digits followed by
            // "-06", so chapter 2 gives "002-06".
            var chapterMasterSceneId = string.Format("{0:D3}-06", chapterNumber);
            return HasUnlocked(chapterMasterSceneId) && scenes[chapterMasterSceneId].IsMastered();
        }

        public int GetTotalStars(IEnumerable<SceneState> allScenes)
        {
            int totalStars = 0;
            foreach(var scene in allScenes)
            {
                totalStars += scene.Stars;
            }

            return totalStars;
        }

        public bool IsEndOfContent()
        {
            var lastUnlockedChapter = GetLatestChapterNumber();
            // Content ends when the latest chapter's adventure scene is mastered and no next
            // chapter is available.
            return HasMasteredAdventureScene(lastUnlockedChapter) && !ChapterConfigService.IsChapterAvailable(lastUnlockedChapter + 1);
        }


        private void TryToRewardStars(SceneState scene)
        {
            // The mastered check comes first, so a hidden object scene at full stars drops its
            // points instead of indexing Mastery past the last star.
            if(scene.IsMastered())
            {
                scene.MasteryToNextStar = 0;
                return;
            }

            var nextMasteryRequirement = scene.Config.Mastery[scene.Stars];
            if(scene.MasteryToNextStar >= nextMasteryRequirement)
            {
                // Awards a star and recurses with the surplus. With requirements of 200 at 1 star
                // and 400 at 2 stars, 650 points award two stars and carry 50 into the next check.
                var remainingPointsAfterStarReward = scene.MasteryToNextStar - nextMasteryRequirement;

                TotalStars++;
                scene.Stars += 1;
                scene.MasteryToNextStar = remainingPointsAfterStarReward;

                TryToRewardStars(scene);
            }
        }
    }
}
