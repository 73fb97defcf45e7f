/*
 * Holds the scene references that PhotobookController uses: the animator for the page triggers,
 * the buttons, the headline, the character panels, the detail page view and the page flip view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    public class PhotobookRoot : FullScreenPopupSceneRoot<PhotobookRoot, PhotobookController>
    {
        public Animator PopupAnimator;
        public Button CloseButton;
        public Button PageFlipLeft;
        public Button PageFlipRight;
        public TextMeshProUGUI Headline;
        public CharacterPanelView[] CharacterPanelView;
        public PhotobookDetailPageView DetailPage;
        public PageFlipView pageFlipView;
    }
}
