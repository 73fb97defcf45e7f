/*
 * Provides a Unity IAP store for WebGL that runs on Facebook canvas payments through
 * WebGLFacebookService. RetrieveProducts fetches the catalog and reports it, then fetches
 * unconsumed purchases onto a stack. Those purchases are reported as successes one at a time:
 * FinishTransaction consumes the payment, and only then is the next one reported. Purchase opens
 * the Facebook pay dialog, and its callback reports success or failure, using currentProduct to
 * name the product on failure. FacebookPurchasingModule registers this store only when running as
 * a WebGL player.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;

using NLog;

using Facebook.Unity;

using Debug = UnityEngine.Debug;

namespace Alsanor.Adv5.Services
{
    public class FacebookLiteStore : IStore
    {
        private readonly Log Log = NLog.Log.Logger<FacebookLiteStore>();

        private IStoreCallback storeCallback;
        /// <summary>
        /// A stack, so the last unconsumed purchase in the fetched list is reported first.
        /// </summary>
        private Stack<FacebookReceipt> pendingPurchases;
        /// <summary>
        /// Set in Purchase and reset to None once the pay result arrives. CreateFailureDescription
        /// reads it to name the failed product.
        /// </summary>
        private OptionalResult<ProductDefinition> currentProduct;

        [Inject]
        public IWebGLFacebookService WebGLFacebookService { private get; set; }

        public FacebookLiteStore()
        {
        }

        public void Initialize(IStoreCallback callback)
        {
            this.storeCallback = callback;
            Log.Debug("Initialize");
        }

        public void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products)
        {
            Log.Debug("RetrieveProducts");
            FetchProducts();
        }

        public void Purchase(ProductDefinition product, string developerPayload)
        {
            Log.Debug("Purchase");
            // Stored before the dialog opens, so the failure path can still report which product
            // was being bought.
            currentProduct = OptionalResult.Some(product);
            // Requests quantity 1 of the product. The optional quantity and price arguments are
            // left empty, and OnProductPurchased receives the dialog result.
            FB.Canvas.PayWithProductId(
                product.id,
                "purchaseiap",
                1,
                default(int?),
                default(int?),
                null,
                null,
                null,
                OnProductPurchased
            );
        }

        public void FinishTransaction(ProductDefinition product, string transactionId)
        {
            Log.Debug("FinishTransaction");

            // Whether the consume succeeds or fails, OnPaymentConsumed reports the next pending
            // purchase, so purchases drain one transaction at a time.
            this.WebGLFacebookService.ConsumePayment(transactionId)
                .ContinueWith((result) => OnPaymentConsumed(result))
                .StartAndCatch();
        }

        private void FetchProducts()
        {
            Log.Debug("FetchProducts");

            this.WebGLFacebookService.FetchProducts()
                .ContinueWith((result) => OnProductsReceived(result))
                .StartAndCatch();
        }

        private void FetchPendingPurchases()
        {
            this.WebGLFacebookService.FetchPendingPurchases()
                .ContinueWith((result) => OnFetchPendingPurchasesReceived(result))
                .StartAndCatch();
        }

        private void OnProductsReceived(IGraphResult result)
        {
            Log.Debug("OnProductsReceived");

            List<ProductDescription> products = new List<ProductDescription>();
            // On a Graph error, an empty product list is still reported to Unity IAP.
            if (string.IsNullOrEmpty(result.Error))
            {
                JSONNode json = JSON.Deserialize(result.RawResult);
                // The catalog entries are the elements of the response's "data" array.
                IEnumerable<JSONNode> productsJson = json["data"].AsCollection();

                foreach (JSONNode productJson in productsJson)
                {
                    products.Add(CreateProductDescription(productJson));
                }    
            }

            storeCallback.OnProductsRetrieved(products);
            // Pending purchases are fetched only after the catalog has been reported.
            FetchPendingPurchases();
        }

        private void OnFetchPendingPurchasesReceived( IGraphResult result)
        {
            Log.Debug("OnFetchPendingPurchasesReceived");

            pendingPurchases = new Stack<FacebookReceipt>();
            
            if (string.IsNullOrEmpty(result.Error))
            {
                Log.Debug("pending purchases: {0}", JSON.Deserialize(result.RawResult));

                JSONNode json = JSON.Deserialize(result.RawResult);
                // The "data" field is read as text and parsed a second time into receipts.
                List<FacebookReceipt> purchases = JSON.Deserialize<List<FacebookReceipt>>(json["data"].AsString());
                
                foreach(var purchase in purchases)
                {
                    // Purchases that are already consumed are finished, so they are not reported
                    // again.
                    if (!purchase.Consumed)
                    {
                    	pendingPurchases.Push(purchase);
                    }
                }

                // On a Graph error this step is skipped and nothing is reported.
                FinishPendingPurchases();            
            }
            else
            {
                Log.Debug("pending purchases error: {0}", result.Error);
            }
        }

        private void FinishPendingPurchases()
        {
            // Reports nothing once the stack is empty. The purchase token is passed as the
            // transaction id, which FinishTransaction later hands to ConsumePayment.
            if (pendingPurchases.Count > 0)
            {
                FacebookReceipt purchase = pendingPurchases.Pop();
                // The receipt is serialized back to JSON and becomes the receipt string that Unity
                // IAP passes on.
                var json = JSON.Serialize(purchase, false, 1, ' ');
                storeCallback.OnPurchaseSucceeded(purchase.ProductId, json, purchase.PurchaseToken);
            }
        }

        private void OnProductPurchased(IPayResult result)
        {
            Log.Debug("OnProductPurchased, result: {0}", JSON.Deserialize(result.RawResult));
            if (string.IsNullOrEmpty(result.Error))
            {
                Log.Debug("Purchase success");
                JSONNode json = JSON.Deserialize(result.RawResult);
                // The "response" field holds the receipt as JSON text, so it is parsed again.
                FacebookReceipt receipt = JSON.Deserialize<FacebookReceipt>(json["response"].AsString());
                var receiptJson = JSON.Serialize(receipt, false, 1, ' ');
                currentProduct = OptionalResult.None;
                storeCallback.OnPurchaseSucceeded(receipt.ProductId, receiptJson, receipt.PurchaseToken);
            }
            else
            {
                Log.Debug("Payment {0}, error code: {1} - error: {2}", currentProduct.Value.id, result.ErrorCode, result.Error);
                // Built before currentProduct is cleared, because CreateFailureDescription throws
                // when no product is set.
                PurchaseFailureDescription product = CreateFailureDescription(result);
                currentProduct = OptionalResult.None;
                storeCallback.OnPurchaseFailed(product);
            }
        }

        private void OnPaymentConsumed(IGraphResult result)
        {
            Log.Debug("OnPurchaseConsumed");
            if (string.IsNullOrEmpty(result.Error))
            {
                Log.Debug("Consume success: {0}", result.RawResult);
            }
            else
            {
                Log.Debug("Consume error: {0}", result.Error);
            }

            FinishPendingPurchases();
        }

        private ProductDescription CreateProductDescription(JSONNode node)
        {
            string productId = node["product_id"].AsString();
            string localizedPriceString = node["price"].AsString();
            string title = node["title"].AsString();
            string isoCurrencyCode = node["price_currency_code"].AsString();
            // Cents are converted through float division, so 499 gives 4.99f, which is then turned
            // into a decimal.
            decimal localizedPrice = new decimal(node["price_amount_cents"].AsInt() / 100f);

            ProductMetadata metadata = new ProductMetadata(
                localizedPriceString,
                title,
                string.Empty,
                isoCurrencyCode,
                localizedPrice
            );

            ProductDescription description = new ProductDescription(productId, metadata);
            // Every Facebook product is treated as consumable.
            description.type = ProductType.Consumable;

            return description;
        }

        private PurchaseFailureDescription CreateFailureDescription(IPayResult result)
        {
            PurchaseFailureReason reason = PurchaseFailureReason.Unknown;
            // The listed codes map to PaymentDeclined, 1383010 maps to UserCancelled, and any
            // other code stays Unknown.
            switch (result.ErrorCode)
            {
                case 1353001:
                case 1353008:
                case 1353014:
                case 1353048:
                    reason = PurchaseFailureReason.PaymentDeclined;
                    break;

                case 1383010:
                    reason = PurchaseFailureReason.UserCancelled;
                    break;

                default:
                    // Leave as unknown
                    break;
            }

            // Throws when no product is being purchased, since the failure must name a product id.
            string productId = currentProduct.HasNothing ? throw new System.Exception("Trying to fail a purchase without given a valid product id") : currentProduct.Value.id;

            return new PurchaseFailureDescription(productId, reason, result.Error);
        }
    }

    public class FacebookPurchasingModule : AbstractPurchasingModule
    {
        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        public FacebookPurchasingModule() { }

        public override void Configure()
        {
            // On any other platform this module registers no store.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                var store = InjectionFactory.Create<FacebookLiteStore>();
                this.RegisterStore("FacebookStore", store);
            }
        }
    }
}
