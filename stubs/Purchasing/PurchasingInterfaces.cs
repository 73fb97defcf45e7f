// Stand-in for Unity IAP's listener, controller and extension provider interfaces.
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>
    /// This is empty here, while Unity IAP's IExtensionProvider offers GetExtension&lt;T&gt; for
    /// store-specific extensions.
    /// </summary>
    public interface IExtensionProvider
    {
    }
}
