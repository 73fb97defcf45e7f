// Stand-in for Unity IAP's purchasing manager: the controller handed to the listener, and the callback the store reports to.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    internal class PurchasingManager : IStoreController, IStoreCallback, IExtensionProvider
    {
        private readonly IStoreListener _listener;
        private readonly IStore _store;
        private readonly string _storeName;
        private readonly List<ProductDefinition> _definitions;
        private bool _initialized;

        public PurchasingManager(IStoreListener listener, ConfigurationBuilder builder)
        {
            _listener = listener;
            _store = builder.store;
            _storeName = builder.storeName;
            _definitions = builder.products.ToList();
            products = new ProductCollection(new List<Product>());
        }

        public ProductCollection products { get; private set; }

        public void Initialize()
        {
            if (_store == null)
            {
                EngineLoop.NextFrame(() => _listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable));
                return;
            }

            _store.Initialize(this);
            _store.RetrieveProducts(_definitions.AsReadOnly());
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.Log("[Store] trying to purchase a null Product");
                return;
            }

            if (!product.availableToPurchase)
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }

            _store.Purchase(product.definition, string.Empty);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null)
            {
                _store.FinishTransaction(product.definition, product.transactionID);
            }
        }

        public void OnProductsRetrieved(List<ProductDescription> descriptions)
        {
            products = new ProductCollection(_definitions.Select(definition =>
            {
                var description = descriptions.FirstOrDefault(d => d.storeSpecificId == definition.storeSpecificId);
                return description == null
                    ? new Product(definition, new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m), false)
                    : new Product(definition, description.metadata, true);
            }).ToList());

            if (_initialized)
            {
                return;
            }

            _initialized = true;
            if (descriptions.Any(d => _definitions.Any(definition => definition.storeSpecificId == d.storeSpecificId)))
            {
                _listener.OnInitialized(this, this);
            }
            else
            {
                _listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            }
        }

        public void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier)
        {
            var product = products.WithStoreSpecificID(storeSpecificId);
            if (product == null)
            {
                Debug.LogWarning("[Store] purchase of an unknown product " + storeSpecificId);
                return;
            }

            product.transactionID = transactionIdentifier;
            product.receipt = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "Store", _storeName },
                { "TransactionID", transactionIdentifier },
                { "Payload", receipt }
            });
            // This stub keeps no transaction log and hands every reported success to
            // ProcessPurchase. Unity IAP instead confirms a transaction id it has already recorded
            // without calling ProcessPurchase again.
            if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
            {
                ConfirmPendingPurchase(product);
            }
        }

        public void OnPurchaseFailed(PurchaseFailureDescription desc)
        {
            var product = products.WithStoreSpecificID(desc.productId);
            if (product == null)
            {
                Debug.LogWarning("[Store] failed purchase of an unknown product " + desc.productId);
                return;
            }

            _listener.OnPurchaseFailed(product, desc.reason);
        }
    }
}
