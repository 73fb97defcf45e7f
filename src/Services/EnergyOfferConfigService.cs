/*
 * Maps energy offers by product id after Init reads the "offers" list, and returns the offer for a
 * given id.
 */
using Alsanor.Adv5.Core;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Newtonsoft.Json;
using System.Linq;
using NLog;

namespace Alsanor.Adv5.Services
{
    public class EnergyOfferConfigService
    {
        private Dictionary<string, EnergyOfferConfig> configs;

        private readonly Log Log = Log.Logger<EnergyOfferConfigService>();

        public IEnumerable<EnergyOfferConfig> Configs { get { return configs.Values; } }

        public void Init(JSONNode json)
        {
            var specificJson = json.Unwrap();
            configs = JsonConvert.DeserializeObject<List<EnergyOfferConfig>>(specificJson["offers"].ToString()).ToDistinctDictionary(pack => pack.Id, pack => pack);
        }

        public EnergyOfferConfig GetConfig(string id)
        {
            EnergyOfferConfig config;
            // An unknown id logs a warning and returns the first offer in the dictionary's
            // enumeration instead. With no offers stored at all, First throws
            // InvalidOperationException.
            if (!configs.TryGetValue(id, out config))
            {
                Log.Warn("No EnergyOfferConfig found for id: {0}", id);
                return configs.Values.First();
            }
            return config;
        }
    } 
}
