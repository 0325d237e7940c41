// Stand-in for the in-app purchase plugin's listener API (UnityEngine.Purchasing, IStoreListener):
// the interfaces and reasons the game's PurchaseManager uses.
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    // Store-specific extensions; the stand-in store has none.
    public interface IExtensionProvider
    {
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable
    }
}
