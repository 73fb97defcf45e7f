/*
 * Scene references for the store popup; ProductCardPrefab is a hidden template copied into
 * ProductContainer per product, and Preloader shows while the store starts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Store
{
    /// <summary>
    /// The in-app store for one category of products.
    /// </summary>
    public class StorePopupRoot : PopupSceneRoot<StorePopupRoot, StorePopupController>
    {
        public PointerListener BlockingBackground;
        public Button CloseButton;
        public TextMeshProUGUI TitleText;
        public RectTransform ProductContainer;
        public StoreProductCardView ProductCardPrefab;
        public GameObject Preloader;
    }
}
