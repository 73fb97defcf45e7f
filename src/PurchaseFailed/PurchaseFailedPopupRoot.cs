/*
 * Holds the popup's title and body texts and its okay button with its label, which the controller
 * fills and listens to.
 */
using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.PurchaseFailed
{
    public class PurchaseFailedPopupRoot : PopupSceneRoot<PurchaseFailedPopupRoot, PurchaseFailedPopupController>
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI BodyText;
        public Button OkayButton;
        public TextMeshProUGUI OkayButtonText;
    }
}
