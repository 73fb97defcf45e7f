/*
 * Scene component holding the scroll rect and one prototype card for each shop card kind that
 * ShopListController registers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island{
	public class ShopListView : MonoBehaviour
	{
        public ScrollRect ScrollRect;

        public DefaultShopCard DefaultShopCard;
        public UnlockShopCard UnlockShopCard;
        public LockedShopCard LockedShopCard;
        public BuiltShopCard BuiltShopCard;
        public SeasonalShopCard SeasonalShopCard;
	}
}
