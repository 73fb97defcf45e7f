using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The island's regions, read from the "regions" list of their config.
    /// </summary>
    public class RegionConfigService
    {
        private List<RegionConfig> configs = new List<RegionConfig>();

        public IEnumerable<RegionConfig> Configs
        {
            get { return configs; }
        }

        public void Init(JSONNode json)
        {
            configs = JsonConvert.DeserializeObject<List<RegionConfig>>(json.Unwrap()["regions"].ToString());
        }

        /// <summary>
        /// The region whose origin is at the given tile, or null when none starts there.
        /// </summary>
        public RegionConfig ConfigAt(IntVector origin)
        {
            return configs.FirstOrDefault(config => config.Origin.X == origin.X && config.Origin.Y == origin.Y);
        }
    }
}
