// Stand-in for Unity IAP's IStoreCallback: how a store reports products and purchase outcomes.
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreCallback
    {
        void OnProductsRetrieved(List<ProductDescription> products);

        void OnPurchaseSucceeded(string storeSpecificId, string receipt, string transactionIdentifier);

        void OnPurchaseFailed(PurchaseFailureDescription desc);
    }
}
