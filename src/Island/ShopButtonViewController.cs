/*
 * Shows a shop button whose notification badge is the sum of three counts: unlocked iso items from
 * the cached user state, inventory items for the active season, and inventory items outside it.
 * The badge is computed when the button is initialised and again on each Refresh call. A click
 * opens the shop, passing the button's transform to the command.
 */
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    public class ShopButtonViewController : NotificationButtonViewController
    { 
        [Inject]
        public CacheStateService UserStateCacheService { private get; set; }

        [Inject]
        public InventoryStateService InventoryStateService { private get; set; }

        public override void Init(NotificationButtonView view)
        {
            base.Init(view);
            Refresh();
        }

        public void Refresh()
        {
            int countUnlockable = UserStateCacheService.GetUnlockedIsoItemsCount();
            int countActiveSeasonItem = InventoryStateService.ItemsForActiveSeason().Count();
            int countIsoItem = InventoryStateService.ItemsExcludingActiveSeasonItems().Count();

            notificationBadgeController.Display(countUnlockable + countActiveSeasonItem + countIsoItem, true);
        }
        
        protected override void OnButtonClicked()
        {
            InjectionFactory.Create<ShowShopCommand>(view.ButtonTransform).Execute();
        }
    }
}
