/*
 * Holds the travel screen's texts, buttons, containers and animator. Its controller switches
 * between the requirements container and the coming soon container, and drives the animator's
 * display bool.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.SceneBrowser
{
    public class TravelRequirementsView : MonoBehaviour
    {
        public TextMeshProUGUI
            TitleText,
            ReachLevelText,
            ReachLevelCompleteText,
            FinishChapterText,
            FinishChapterCompleteText,
            LevelNumberText,
            TravelNowButtonText,
            TravelNowButtonLockedText,
            ShopButtonText,
            ComingSoonText;

        public Button TravelNowButton, ShopButton;
        public GameObject TravelRequirementsContainer, ComingSoonContainer, TravelNowButtonLocked;
        public Animator ScreenAnimator;
    }
}
