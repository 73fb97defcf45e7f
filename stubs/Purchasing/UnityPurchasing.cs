// Stand-in for UnityEngine.Purchasing.UnityPurchasing: starts the builder's store and reports to the listener once the store lists its products.
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            new PurchasingManager(listener, builder).Initialize();
        }
    }
}
