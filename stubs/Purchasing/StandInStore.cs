// Stand-in for the platform store behind Unity IAP: lists every product at 0.99 USD the next frame and declines every payment unless a test sets CompletePurchasesForTest.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class StandInStore : IStore
    {
        private const decimal Price = 0.99m;
        private static int _orders;
        private IStoreCallback _callback;

        /// <summary>Test hook: when set, purchases complete with a Google Play style receipt instead of being declined.</summary>
        public static bool CompletePurchasesForTest;

        public void Initialize(IStoreCallback callback)
        {
            _callback = callback;
        }

        public void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products)
        {
            var priceString = Price.ToString("C", CultureInfo.GetCultureInfo("en-US"));
            var descriptions = products
                .Select(p => new ProductDescription(p.storeSpecificId, new ProductMetadata(priceString, p.id, string.Empty, "USD", Price)) { type = p.type })
                .ToList();
            EngineLoop.NextFrame(() => _callback.OnProductsRetrieved(descriptions));
        }

        public void Purchase(ProductDefinition product, string developerPayload)
        {
            if (!CompletePurchasesForTest)
            {
                Debug.Log("[Store] payment for " + product.storeSpecificId + " declined");
                EngineLoop.NextFrame(() => _callback.OnPurchaseFailed(new PurchaseFailureDescription(product.storeSpecificId, PurchaseFailureReason.PaymentDeclined, "The stand-in store takes no payments")));
                return;
            }

            string orderId = "GPA.0000-0000-0000-" + (++_orders).ToString("D5");
            string purchase = JsonConvert.SerializeObject(new
            {
                orderId,
                packageName = Application.identifier,
                productId = product.storeSpecificId,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                purchaseState = 0,
                developerPayload,
                purchaseToken = "token-" + orderId
            });
            // The signature is fixed text, whereas a Google Play receipt carries the store's
            // signature of the purchase JSON.
            string receipt = JsonConvert.SerializeObject(new { json = purchase, signature = "stand-in" });
            Debug.Log("[Store] payment for " + product.storeSpecificId + " completed: " + orderId);
            EngineLoop.NextFrame(() => _callback.OnPurchaseSucceeded(product.storeSpecificId, receipt, orderId));
        }

        /// <summary>
        /// This only logs, while the Google Play store behind Unity IAP acknowledges the purchase
        /// here and, for a consumable, consumes it so that it can be bought again.
        /// </summary>
        public void FinishTransaction(ProductDefinition product, string transactionId)
        {
            Debug.Log("[Store] transaction " + transactionId + " finished");
        }
    }
}
