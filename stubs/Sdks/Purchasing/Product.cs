// Stand-in for the in-app purchase plugin's product types (UnityEngine.Purchasing): products, their
// definitions and store metadata, the product collection and the purchase event. Only the store
// stand-in can make products; no purchase event carries one, as the stand-in store completes no purchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        // A product of the given id as the stand-in store lists it: same store-specific id, no price
        // (there is no store to quote one), available to purchase.
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata(string.Empty);
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> all = new List<Product>();

        internal ProductCollection(IEnumerable<Product> products)
        {
            all.AddRange(products);
        }

        public Product WithID(string id)
        {
            foreach (Product product in all)
            {
                if (product.definition.id == id)
                {
                    return product;
                }
            }
            return null;
        }

        internal bool Contains(Product product)
        {
            return all.Contains(product);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
    }
}
