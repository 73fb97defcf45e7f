using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The materials, read from the "materials" list of their config.
    /// </summary>
    public class MaterialConfigService
    {
        private Dictionary<string, MaterialConfig> configs = new Dictionary<string, MaterialConfig>();

        public void Init(JSONNode json)
        {
            var configList = JsonConvert.DeserializeObject<List<MaterialConfig>>(json.Unwrap()["materials"].ToString());
            configs = configList.ToDictionary(config => config.Id, config => config);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an id that has no config.
        /// </summary>
        public MaterialConfig GetConfig(string id)
        {
            return configs[id];
        }

        public IEnumerable<MaterialConfig> GetConfigsByRarity(Rarity rarity)
        {
            return configs.Values.Where(config => config.Rarity == rarity);
        }
    }
}
