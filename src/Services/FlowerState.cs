/*
 * Stores the highest flower count reached, saved as max_flowers; the setter calls
 * Assert.InWriteMode before writing.
 */
using Newtonsoft.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class FlowerState
    {
        [JsonProperty("max_flowers")]
        private int maxFlowers;

        [JsonIgnore]
        public int MaxFlowers
        {
            get { return maxFlowers; }
            set
            {
                Assert.InWriteMode();
                maxFlowers = value;
            }
        }
    }
}
