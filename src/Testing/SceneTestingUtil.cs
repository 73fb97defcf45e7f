using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Testing
{
    /// <summary>
    /// Test mode for playing through scenes: free energy, a fixed number of items per scene and an
    /// optional chapter the scene browser opens on. The settings live in PlayerPrefs, so they last
    /// across restarts.
    /// </summary>
    public static class SceneTestingUtil
    {
        private const string TestModeKey = "scene_test_mode";
        private const int MaxItemAmountForTesting = 10;

        public static bool IsTestModeEnabled()
        {
            return PlayerPrefs.GetInt(TestModeKey, 0) == 1;
        }

        public static void ToggleTestMode(bool enabled)
        {
            PlayerPrefs.SetInt(TestModeKey, enabled ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static int GetMaxItemAmountForTesting()
        {
            return MaxItemAmountForTesting;
        }

        /// <summary>
        /// False when no chapter was chosen; chapter is then 0.
        /// </summary>
        public static bool TryGetTestFocusChapter(out int chapter)
        {
            chapter = PlayerPrefs.GetInt(PlayerPrefsConstants.TestModeChapter, 0);
            return chapter > 0;
        }
    }
}
