using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Asks whether to sell a decoration, for how many coins and losing how many flowers.
    /// </summary>
    public class SellIsoItemPopupRoot : PopupSceneRoot<SellIsoItemPopupRoot, SellIsoItemPopupController>
    {
        public PointerListener BlockingBackground;
        public Button CloseButton;
        public Button SellButton;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI BodyText;
        public TextMeshProUGUI PriceText;
    }
}
