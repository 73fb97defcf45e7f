using System.Linq;
using Alsanor.Adv5;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Error;
using UnityEngine.SceneManagement;

namespace Adv5.Start
{
    /// <summary>
    /// Unity's part of the start: the scenes of the build settings, and the "Start" scene whose object
    /// holds StartBehaviour (its StartPrefabs filled with blank placeholders).
    /// </summary>
    public static class GameStart
    {
        public static void RegisterScenes()
        {
            SceneManager.Register("Start", typeof(StartBehaviour));
            SceneManager.Register("Error", typeof(ErrorPopup));
            foreach (var root in typeof(StartBehaviour).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(SceneRoot).IsAssignableFrom(t)))
            {
                SceneManager.Register(SceneLoader.SceneName(root), root);
            }
        }

        /// <summary>
        /// Registers the scenes and loads "Start"; the player loop builds it on its next frame.
        /// </summary>
        public static void Boot()
        {
            RegisterScenes();
            SceneManager.LoadScene("Start");
        }
    }
}
