using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The sales, read from the "sales" list of their config. Their store products are attached
    /// once the store has answered.
    /// </summary>
    public class SaleConfigService
    {
        [Inject]
        public IScheduler Scheduler { private get; set; }

        private List<SaleConfig> configs = new List<SaleConfig>();
        private readonly WaitForCompletion storeProductsAttached = new WaitForCompletion();

        public IEnumerable<SaleConfig> Configs
        {
            get { return configs; }
        }

        public void Init(JSONNode json)
        {
            configs = JsonConvert.DeserializeObject<List<SaleConfig>>(json.Unwrap()["sales"].ToString());
        }

        public SaleConfig GetSaleConfig(string id)
        {
            return configs.FirstOrDefault(config => config.Id == id);
        }

        /// <summary>
        /// The sales running now that a player with this many stars may get.
        /// </summary>
        public List<SaleConfig> GetActiveSaleConfigs(int totalStars)
        {
            var now = Scheduler.UtcNow;
            return configs.Where(config => config.IsRunning(now) && totalStars >= config.RequiredStars).ToList();
        }

        public bool HasSaleConfigWithActiveProduct(string id)
        {
            var config = GetSaleConfig(id);
            return config != null && config.Product != null && config.Product.IsActive;
        }

        /// <summary>
        /// Gives each sale the store product of its product id; sales whose product the store
        /// does not offer keep none.
        /// </summary>
        public void AttachStoreProducts(List<StoreProduct> storeProducts)
        {
            foreach (var config in configs)
            {
                config.Product = storeProducts.FirstOrDefault(product => product.Config.Id == config.ProductId);
            }
            storeProductsAttached.Complete();
        }

        /// <summary>
        /// Ends once AttachStoreProducts has run; it never ends while the store is unavailable.
        /// </summary>
        public IEnumerator AwaitStoreProductsAttached()
        {
            return storeProductsAttached.Await();
        }
    }
}
