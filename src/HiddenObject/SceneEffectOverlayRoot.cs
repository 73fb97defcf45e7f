using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// A second camera over the scene that draws what flies out of it, such as found items and
    /// chests, above everything else of the scene.
    /// </summary>
    public class SceneEffectOverlayRoot : SceneRoot<SceneEffectOverlayRoot, SceneEffectOverlayController>
    {
        public Camera Camera;
    }
}
