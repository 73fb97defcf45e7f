/*
 * Holds the photobook tutorial overlay's click target, its dimming background image, and the
 * speech-bubble animator and text.
 */
using Alsanor.Adv5.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Tutorial
{
    public class PhotobookTutorialRoot : SceneRoot<PhotobookTutorialRoot, FunnelPhotobookController>
    {
        public PointerListener PointerListener;
        public Image Background;
        public Animator BubbleAnimator;
        public TextMeshProUGUI BubbleText;
    }
}
