using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Rules of the hidden-object scenes and chapters.
    /// </summary>
    public static class SceneConstants
    {
        /// <summary>
        /// Scenes per chapter, the adventure scene included.
        /// </summary>
        public const int MaxScenesPerChapter = 10;

        /// <summary>
        /// Scene number of a chapter's adventure scene (scene 06).
        /// </summary>
        public const int AdventureSceneId = 6;

        /// <summary>
        /// The clue count an adventure scene is given once it is finished.
        /// </summary>
        public const int AdventureSceneCompletedCluesValue = 100;

        public const int MaxStarsPerScene = 5;

        /// <summary>
        /// How many items to find are listed at once.
        /// </summary>
        public const int MaxActiveObjects = 6;

        /// <summary>
        /// Clue objects and clue sprites are named this prefix plus the clue id.
        /// </summary>
        public const string CluePrefix = "clue_";

        /// <summary>
        /// Stars a scene needs before its next clue is found: the first clue at 1 star, the second
        /// at 3, the third at 5.
        /// </summary>
        public static readonly int[] StarThresholdsForClues = { 1, 3, 5 };

        /// <summary>
        /// The funnel scene 001-02 gives its clues sooner.
        /// </summary>
        public static readonly int[] StarThresholdsForFunnelClues = { 0, 2, 5 };

        /// <summary>
        /// Size of a scene's picture in world units.
        /// </summary>
        public static readonly Vector2 SceneSize = new Vector2(2048f, 1536f);
    }
}
