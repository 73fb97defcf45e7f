/*
 * Title, body, okay button and okay label that the success popup controller fills with localized
 * text and listens to.
 */
using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.FacebookConnect
{
    public class FacebookConnectSuccessPopupRoot : PopupSceneRoot<FacebookConnectSuccessPopupRoot, FacebookConnectSuccessPopupController>
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI BodyText;
        public Button OkayButton;
        public TextMeshProUGUI OkayButtonText;
    }
}
