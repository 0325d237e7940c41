// Stand-in for the in-app purchase plugin's set-up and store (UnityEngine.Purchasing): there is no
// store here, so initialization lists the products the game added, and every purchase is answered
// unpaid through IStoreListener.OnPurchaseFailed. Nothing in this assembly completes a purchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            foreach (Product product in Products)
            {
                if (product.definition.id == id)
                {
                    return this;
                }
            }
            Products.Add(new Product(id));
            return this;
        }

        internal List<Product> Products { get; } = new List<Product>();
    }

    public static class UnityPurchasing
    {
        // Answers the listener at once: OnInitialized with a controller holding the added products,
        // or OnInitializeFailed when none were added.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                Debug.Log("UnityPurchasing: no products to sell");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Debug.Log("UnityPurchasing: initialized with " + builder.Products.Count + " products");
            listener.OnInitialized(new StoreController(listener, new ProductCollection(builder.Products)),
                new ExtensionProvider());
        }
    }

    internal class StoreController : IStoreController
    {
        private readonly IStoreListener listener;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        // No payment can be taken here: the purchase is answered as declined at once.
        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.Log("UnityPurchasing: no product to purchase");
                return;
            }
            if (!products.Contains(product) || !product.availableToPurchase)
            {
                Debug.Log("UnityPurchasing: product unavailable");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            Debug.Log("UnityPurchasing: no store to pay " + product.definition.id + "; purchase not paid");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }

    internal class ExtensionProvider : IExtensionProvider
    {
    }
}
