/*
 * Holds the scene references for the photobook detail page, grouped by header and assigned in the
 * Unity inspector. PhotobookDetailPageController switches these objects on and off, fills their
 * texts and reads their buttons. It also reaches the character panel and puzzle views through this
 * component to build their own controllers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Puzzle;

namespace Alsanor.Adv5.Island
{
    public class PhotobookDetailPageView : MonoBehaviour

    {
        [Header("Default")] 
        public Canvas Canvas;
        public GameObject RightBackgroundContainer;
        public Button IndexPageButton;
        /// <summary>
        /// Its alpha is faded by the controller, and it must also carry a Canvas component, whose
        /// sorting order Init sets.
        /// </summary>
        public CanvasGroup ButtonContainer;
        public Button CloseButton;

        [Header("Character")] 
        public CharacterPanelView CharacterPanelView;
        public GameObject CharacterStory;
        public TextMeshProUGUI CharacterName;
        public TextMeshProUGUI PhotoName;
        public TextMeshProUGUI CharacterStoryText;

        [Header("Puzzle")] 
        public PuzzleView PuzzleView;
        public TextMeshProUGUI StartPuzzleLabel;
        public Button StartPuzzleButton;

        [Header("Requirements")] 
        public PhotobookRequirementsView PhotobookRequirementsView;
        public Image StarboxImage;
        public Image RequirementProgress;
        public TextMeshProUGUI OpenStarboxLabel;
        public Button OpenStarboxButton;
        /// <summary>
        /// The controller shows and hides this image's parent object as the loading indicator while
        /// a photo downloads.
        /// </summary>
        public Image LoadingProgress;

        [Header("Rewards")] 
        public GameObject RewardContainer;
        public TextMeshProUGUI RewardsText;
        public ColorFxImage RewardsIcon;
        public Image RewardRays;
    }
}
