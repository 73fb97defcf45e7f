using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Store
{
    /// <summary>
    /// One product of the store: what it gives and the button with its price.
    /// </summary>
    public class StoreProductCardView : MonoBehaviour
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI AmountText;
        public Image RewardImage;
        public Button BuyButton;
        public TextMeshProUGUI PriceText;
    }
}
