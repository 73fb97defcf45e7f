using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.OutOfCurrency
{
    /// <summary>
    /// Tells the player how much of a currency is missing and offers the store.
    /// </summary>
    public class OutOfCurrencyPopupRoot : PopupSceneRoot<OutOfCurrencyPopupRoot, OutOfCurrencyPopupController>
    {
        public PointerListener BlockingBackground;
        public Button CloseButton;
        public Button GetMoreButton;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI BodyText;
        public TextMeshProUGUI GetMoreButtonText;
    }
}
