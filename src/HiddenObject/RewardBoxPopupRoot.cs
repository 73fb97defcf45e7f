/*
 * References the popup's two box images, claim button and button text, which
 * RewardBoxPopupController switches and fills.
 */
using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    public class RewardBoxPopupRoot : PopupSceneRoot<RewardBoxPopupRoot, RewardBoxPopupController>
    {
        public Image StarboxImage;
        public Image MasteryboxImage;
        public Button ClaimButton;
        public TextMeshProUGUI ButtonText;
    }
}
