/*
 * Holds the popup's title, body text, close and watch buttons and their labels, which the
 * controller fills and hooks up.
 */
using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.SceneBrowser
{
    public class EnergyDiscountPopupRoot : PopupSceneRoot<EnergyDiscountPopupRoot, EnergyDiscountPopupController>
    {
        public TextMeshProUGUI PopupTitle, PopupText;
        public Button CloseButton;
        public TextMeshProUGUI CloseButtonText;
        public Button WatchButton;
        public TextMeshProUGUI WatchButtonText;
    }
}
