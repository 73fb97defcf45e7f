/*
 * Derives clue, mastery and star-progress answers from a SceneState and its attached Config. Scene
 * "001-02" uses the funnel clue thresholds and every other scene uses the regular ones. Both hint
 * checks compare the highest star with any progress against the threshold for the second clue.
 */
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public static class SceneStateExtensions
    {
        public static bool WillFindClue(this SceneState scene)
        {
            if (scene.Id == "001-02")
            {
                return scene.Clues < SceneConstants.StarThresholdsForClues.Length
                    && scene.Clues < scene.Config.TotalClues && !(scene.Stars < SceneConstants.StarThresholdsForFunnelClues[scene.Clues]);
            }

            // A clue can be found while the clue count is below the number of thresholds and below
            // the scene's total clues, and the stars have reached the threshold indexed by the
            // clue count. If that threshold were 3, a scene holding 1 clue would need 3 stars.
            return scene.Clues < SceneConstants.StarThresholdsForClues.Length
              && scene.Clues < scene.Config.TotalClues
              && !(scene.Stars < SceneConstants.StarThresholdsForClues[scene.Clues]);
        }

        public static bool IsMastered(this SceneState scene)
        {
            // Hidden object scenes are mastered at full stars, and adventure scenes when their
            // clues equal the completed marker.
            if(scene.Config.IsHiddenObjectScene)
            {
                return scene.Stars == SceneConstants.MaxStarsPerScene;
            }
            else
            {
                return scene.Clues == SceneConstants.AdventureSceneCompletedCluesValue;
            }
        }

        public static float[] GetStarsProgress(this SceneState scene)
        {
            var result = new float[SceneConstants.MaxStarsPerScene];
            for(var starIndex = 0; starIndex < result.Length; starIndex++)
            {
                result[starIndex] = GetStarProgress(scene, starIndex);
            }

            return result;
        }

        /// <summary>
        /// An earned star gives 1 and the next star gives its share of mastery, so 150 of 300 gives
        /// 0.5. Later stars, or a star with no mastery entry, give 0.
        /// </summary>
        private static float GetStarProgress(SceneState scene, int index)
        {
            if(index < scene.Stars)
            {
                return 1f;
            }
            else if(index == scene.Stars && scene.Config.Mastery.Length > index)
            {
                return Mathf.Clamp01((float)scene.MasteryToNextStar / (float)scene.Config.Mastery[index]);
            }
            else
            {
                return 0f;
            }
        }

        public static int[] GetClueThreshold(this SceneState scene)
        {
            return scene.Id == "001-02" ? SceneConstants.StarThresholdsForFunnelClues : SceneConstants.StarThresholdsForClues;
        }

        public static bool ShouldShowClueHint(this SceneState scene)
        {
            var clueThresholds = GetClueThreshold(scene);
            return scene.Clues == 1 && scene.Config.ClueIds.Length > 1 && !(GetStarIndex(scene) > clueThresholds[1]);
        }

        public static bool ShouldShowClueButtonHint(this SceneState scene)
        {
            var clueThresholds = GetClueThreshold(scene);
            return scene.Clues == 1 && scene.Config.ClueIds.Length > 1 && GetStarIndex(scene) == clueThresholds[1];
        }

        private static int GetStarIndex(this SceneState scene)
        {
            // Takes the highest index with any progress, so 2 earned stars and no mastery give 1,
            // and a scene with no progress gives 0.
            var starProgress = GetStarsProgress(scene);
            for(int i = starProgress.Length - 1; i >= 0; i--)
            {
                var star = starProgress[i];
                if(star > 0)
                {
                    return i;
                }
            }

            return 0;
        }

    }
}
