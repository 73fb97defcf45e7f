/*
 * Deserializes a JSON array of store product configs, indexes them by Id through
 * ToDistinctDictionary, and answers lookups with an OptionalResult rather than throwing for
 * unknown ids. Init must run first, because configs stays null until then.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    public class StoreProductConfigService
    {
        private Dictionary<string, StoreProductConfig> configs;

        public IEnumerable<StoreProductConfig> Configs
        {
            get { return configs.Values; }
        }

        public void Init(JSONNode json)
        {
            configs = JsonConvert.DeserializeObject<List<StoreProductConfig>>(json.ToString())
                    .ToDistinctDictionary(config => config.Id, config => config);
        }

        public OptionalResult<StoreProductConfig> GetConfig(string id)
        {
            // A null id makes ContainsKey throw ArgumentNullException.
            if (configs.ContainsKey(id))
                return OptionalResult.Create(configs[id]);

            return OptionalResult<StoreProductConfig>.None;
        }
    }
}
