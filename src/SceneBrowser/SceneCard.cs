/*
 * Scene card view fields: the animator the controller triggers, the preview and loading indicator,
 * the locked texts, and the two play button sprites chosen by discount state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.SceneBrowser
{
    public class SceneCard : SceneBrowserCard
    {
        public Animator Animator;
        public Image ScenePreview;
        public TextMeshProUGUI Description;

        public TextMeshProUGUI LockedText;
        public TextMeshProUGUI LockedButtonText;

        public GameObject LoadingIndicatorContainer;
        public Image LoadingIndicator;

        public Sprite DiscountButton;
        public Sprite DefaultButton;
    }
}
