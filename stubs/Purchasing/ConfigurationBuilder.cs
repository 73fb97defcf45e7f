// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder: the products to sell and the store, taken from the first module that registers one.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        private ConfigurationBuilder()
        {
            products = new HashSet<ProductDefinition>();
        }

        public HashSet<ProductDefinition> products { get; private set; }

        internal string storeName { get; private set; }

        internal IStore store { get; private set; }

        public static ConfigurationBuilder Instance(AbstractPurchasingModule first, params AbstractPurchasingModule[] rest)
        {
            var builder = new ConfigurationBuilder();
            first.Configure(builder);
            foreach (var module in rest)
            {
                module.Configure(builder);
            }

            return builder;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        internal void RegisterStore(string name, IStore store)
        {
            if (this.store == null && store != null)
            {
                storeName = name;
                this.store = store;
            }
        }
    }
}
