/*
 * Keeps the sales list in a SalesState passed to Init. It adds sales from configs, records when a
 * sale is shown, decides whether a sale may be offered, and drops expired or unmatched sales. A
 * sale is offered when its id is not in PaymentStateService, it is active or in its last chance at
 * Scheduler.UtcNow, and it still has a config with an active product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class SaleStateService
    {
        [Inject]
        public IScheduler Scheduler { private get; set; }

        [Inject]
        public SceneStateService SceneStateService { private get; set; }

        [Inject]
        public SaleConfigService SaleConfigService { private get; set; }

        [Inject]
        public PaymentStateService PaymentStateService { private get; set; }

        public bool IsWelcomeOfferComplete
        {
            get
            {
                return salesState.IsWelcomeOfferComplete;
            }
            set
            {
                salesState.IsWelcomeOfferComplete = value;
            }
        }

        private SalesState salesState;

        public void Init(SalesState sales)
        {
            salesState = sales;
        }

        public void AddActiveSales(List<SaleConfig> configs)
        {
            foreach(SaleConfig config in configs)
            {
                SaleState sale = CreateSaleStateFromConfig(config);
                // Ids already stored are skipped, so existing end and reminder times are kept and
                // an id repeated in configs is added once.
                if(salesState.ActiveSales.FirstOrDefault(original => original.Id == sale.Id) == null)
                {
                    salesState.ActiveSales.Add(sale);
                }
            }
        }

        public void SetSaleShown(string id)
        {
            SaleState sale = GetSale(id);
            if(sale != null)
            {
                // Showing a sale in its last chance moves EndTime to 25 hours ago, one hour past
                // the window, so the sale becomes expired and RemoveExpiredSales drops it. Showing
                // an active sale pushes its next reminder 24 hours later.
                if(sale.IsLastChance(Scheduler.UtcNow))
                {
                    sale.EndTime = Scheduler.UtcNow.AddHours(-(SaleState.LastChanceInHours + 1));
                }
                else
                {
                    sale.NextReminderTime = Scheduler.UtcNow.AddHours(SaleState.NextReminderInHours);
                }
            }
        }

        public SaleState GetSale(string id)
        {
            return salesState.ActiveSales.FirstOrDefault(sale => sale.Id == id);
        }

        public bool IsSaleActive(SaleState saleState)
        {
            return !PaymentStateService.Contains(saleState.Id) &&
                saleState.IsActiveOrLastChance(Scheduler.UtcNow) &&
                SaleConfigService.HasSaleConfigWithActiveProduct(saleState.Id);
        }

        public bool IsWelcomeOfferActive()
        {
            SaleState welcomeOffer = GetSale("sale.welcome.tier5");
            return welcomeOffer != null && !IsWelcomeOfferComplete && IsSaleActive(welcomeOffer);
        }

        public void RemoveExpiredSales()
        {
            salesState.ActiveSales.RemoveAll(sale => sale.IsExpired(Scheduler.UtcNow));
        }

        public void RemoveInvalidSales()
        {
            // A sale is dropped when its config is gone or when the config's start time lies after
            // the stored end time.
            salesState.ActiveSales.RemoveAll(sale => SaleConfigService.GetSaleConfig(sale.Id) == null || SaleConfigService.GetSaleConfig(sale.Id).StartTime > sale.EndTime);
        }

        private SaleState CreateSaleStateFromConfig(SaleConfig saleConfig)
        {
            var saleState = new SaleState();
            saleState.Id = saleConfig.Id;
            saleState.StartTime = saleConfig.StartTime;
            // The reminder time starts at DateTime.MinValue, so the first reminder is due as soon
            // as the sale is active.
            saleState.EndTime = saleConfig.GetEndTime(Scheduler.UtcNow);
            saleState.NextReminderTime = DateTime.MinValue;
            return saleState;
        }
    }
}
