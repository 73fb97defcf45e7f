using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// A building material: its rarity decides which star box drops it, and its cost is what one
    /// piece costs when it is bought instead of collected.
    /// </summary>
    public class MaterialConfig
    {
        [JsonProperty("id")]
        public string Id;

        [JsonProperty("rarity")]
        public Rarity Rarity;

        [JsonProperty("cost")]
        public CostConfig Cost = CostConfig.Empty;
    }
}
