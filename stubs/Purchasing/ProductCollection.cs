// Stand-in for UnityEngine.Purchasing.ProductCollection: the controller's products, looked up by id.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> products)
        {
            _products = products;
        }

        public Product WithID(string id)
        {
            return _products.FirstOrDefault(p => p.definition.id == id);
        }

        internal Product WithStoreSpecificID(string id)
        {
            // This falls back to a match on the product id, unlike Unity IAP, where a lookup by
            // store id that matches nothing gives null.
            return _products.FirstOrDefault(p => p.definition.storeSpecificId == id) ?? WithID(id);
        }
    }
}
