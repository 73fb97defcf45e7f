/*
 * Brings sale state up to date inside one GameStateService.Save. It drops invalid sales, adds the
 * sales active for the current star total, marks the welcome offer complete if it has expired, and
 * then removes expired sales. After the save, it attaches store products once in-app purchasing
 * has initialized, without blocking the caller.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{    
    public class InitSalesCommand : ICommand
    {
        [Inject] public SaleStateService SaleStateService { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public SaleConfigService SaleConfigService { private get; set; }
        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public InAppPurchasingService InAppPurchasingService { private get; set; }
        [Inject] public IScheduler Scheduler { private get; set; }

        public void Execute()
        {
            GameStateService.Save(() =>
            {
                SaleStateService.RemoveInvalidSales();
                AddActiveSales();
                // The welcome offer is checked before RemoveExpiredSales runs, so its expired
                // state can still be looked up.
                TryCompleteWelcomeOfferIfExpired();
                RemoveExpiredSales();
            });

            // Runs outside the save callback as a coroutine started with StartAndCatch. Execute
            // returns before the products are attached.
            LoadStoreProducts();
        }

        private void AddActiveSales()
        {
            SaleStateService.AddActiveSales(SaleConfigService.GetActiveSaleConfigs(SceneStateService.TotalStars));
        }

        private void RemoveExpiredSales()
        {
            SaleStateService.RemoveExpiredSales();
        }

        private void LoadStoreProducts()
        {
            InAppPurchasingService.AwaitServiceInitialized()
                .ContinueWith(isStoreInitialized =>
                {
                    // If the store failed to initialize, no products are attached to the sale
                    // configs.
                    if (isStoreInitialized) SaleConfigService.AttachStoreProducts(InAppPurchasingService.GetActiveProducts(StoreCategory.Sales));
                }).StartAndCatch();
        }

        private void TryCompleteWelcomeOfferIfExpired()
        {
            var state = SaleStateService.GetSale("sale.welcome.tier5");
            // When no welcome sale exists, or it has not expired yet, IsWelcomeOfferComplete is
            // left unchanged.
            if (state != null && state.IsExpired(Scheduler.UtcNow))
            {
                SaleStateService.IsWelcomeOfferComplete = true;
            }
        }
    }
}
