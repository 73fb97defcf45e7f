/*
 * Gives the overlay controller the button prefab that InitButtonView spawns through the pool.
 */
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelTouchOverlayRoot : SceneRoot<FunnelTouchOverlayRoot, FunnelTouchOverlayController>
    {
        public RectTransform ButtonTemplate;
    }
}
