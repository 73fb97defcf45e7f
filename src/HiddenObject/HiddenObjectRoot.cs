using System;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The hidden-object scene. The level itself comes from the scene's bundle; these sub-scenes
    /// hold the camera, the overlay for flying objects, the game UI, the pause, tap-to-start and
    /// highscore screens and the HUD the highscore screen shows.
    /// </summary>
    public class HiddenObjectRoot : SceneRoot<HiddenObjectRoot, HiddenObjectController>
    {
        public override Type[] GetSubScenes()
        {
            return new[]
            {
                typeof(HiddenObjectSceneRoot),
                typeof(SceneEffectOverlayRoot),
                typeof(HiddenObjectUIRoot),
                typeof(HiddenObjectPauseRoot),
                typeof(HiddenObjectTapToStartRoot),
                typeof(SceneHighscoreRoot),
                typeof(HudRoot)
            };
        }
    }
}
