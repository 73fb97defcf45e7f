using System.Collections.Generic;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// A square part of the island, covered by a cloud until it is unlocked. A subregion is a
    /// small patch that clears by itself once the regions around it are open.
    /// </summary>
    public class RegionConfig
    {
        [JsonProperty("x")]
        private int x;

        [JsonProperty("y")]
        private int y;

        [JsonProperty("size")]
        public int Size;

        [JsonProperty("stars")]
        public int RequiredStars;

        [JsonProperty("sub")]
        private bool isSubregion;

        /// <summary>
        /// Flat list of x, y pairs: the tiles that count as neighbours of this region besides the
        /// ones along its sides.
        /// </summary>
        [JsonProperty("linked")]
        private int[] linked = new int[0];

        [JsonIgnore]
        public IntVector Origin
        {
            get { return new IntVector(x, y); }
        }

        [JsonIgnore]
        public List<IntVector> LinkedRegions
        {
            get
            {
                var regions = new List<IntVector>();
                for (int i = 0; i + 1 < linked.Length; i += 2)
                {
                    regions.Add(new IntVector(linked[i], linked[i + 1]));
                }
                return regions;
            }
        }

        public bool IsSubregion()
        {
            return isSubregion;
        }
    }
}
