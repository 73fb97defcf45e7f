using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// One clue slot on a scene card: the unknown image, the found clue inside its container, and
    /// two glows for the reveal.
    /// </summary>
    public class SceneBrowserClueView : MonoBehaviour
    {
        public Image Unknown;
        public Image Found;
        public RectTransform FoundContainer;
        public Image Glow1;
        public Image Glow2;
    }
}
