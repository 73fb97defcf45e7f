using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Unlock popup of a region under clouds: the stars it needs and its price in compasses.
    /// </summary>
    public class RegionUnlockPopupRoot : PopupSceneRoot<RegionUnlockPopupRoot, RegionUnlockPopupController>
    {
        public PointerListener BlockingBackground;
        public Button CloseButton;
        public Button UnlockButton;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI StarsText;
        public TextMeshProUGUI PriceText;
    }
}
