using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Overlay the reward icons ("doobers") fly over, from a point on screen to their HUD counter.
    /// </summary>
    public class DooberUIRoot : SceneRoot<DooberUIRoot, DooberUIController>
    {
        public Canvas DooberCanvas;
        public RectTransform Container;
        public Image DooberPrefab;
        public GameObject InputBlocker;
        public ParticleSystem Flourish;
    }
}
