/*
 * Holds the scene references that the unlock popup controller fills with text, animates and
 * attaches its listeners to.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    public class SceneUnlockPopupRoot : PopupSceneRoot<SceneUnlockPopupRoot, SceneUnlockPopupController>
    {
        public Button InvestigateButton;
        public Button CancelButton;
        /// <summary>
        /// Clicks here close the popup the same way CancelButton does.
        /// </summary>
        public PointerListener BlockingBackground;
        public CanvasGroup BackgroundCanvasGroup;
        public RectTransform PopupContainer;
        public TextMeshProUGUI Title;
        public TextMeshProUGUI SceneName;
        public TextMeshProUGUI SceneNumber;
        public TextMeshProUGUI PlayPreviousSceneText;
        public TextMeshProUGUI InvestigateButtonText;
        public Image SceneThumbnail;
        public Image LoadingIndicator;
        public Transform CharacterContainer;
        public Animator Animator;
        /// <summary>
        /// Its indexed events, 0 and 1, bring in the character and enable input.
        /// </summary>
        public AnimationEventDispatcher AnimationEventDispatcher;
    }
}
