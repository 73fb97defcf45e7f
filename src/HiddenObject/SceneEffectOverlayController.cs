using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    public class SceneEffectOverlayController : SceneController<SceneEffectOverlayController, SceneEffectOverlayRoot>
    {
        /// <summary>
        /// Puts the object and everything under it on the overlay's layer, the one the overlay
        /// camera draws.
        /// </summary>
        public void RenderWithEffectOverlayCamera(GameObject target)
        {
            var layer = SceneRoot.gameObject.layer;
            foreach (var child in target.GetComponentsInChildren<Transform>(true))
            {
                child.gameObject.layer = layer;
            }
        }
    }
}
