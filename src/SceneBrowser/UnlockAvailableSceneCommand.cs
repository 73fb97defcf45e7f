using NLog;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// Unlocks the scene after the latest unlocked one when its requirements are met, and returns
    /// it; null when there is none to unlock.
    /// </summary>
    public class UnlockAvailableSceneCommand : IResultCommand<SceneConfig>
    {
        private readonly Log Log = Log.Logger<UnlockAvailableSceneCommand>();

        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }

        public SceneConfig Execute()
        {
            var sceneToUnlock = SceneStateService.GetSceneToUnlock();
            if (sceneToUnlock != null) {
                GameStateService.Save(() => SceneStateService.Unlock(sceneToUnlock));
                Log.Info("Unlocked scene: {0}", sceneToUnlock.SceneId);
            }

            return sceneToUnlock;
        }
    }
}
