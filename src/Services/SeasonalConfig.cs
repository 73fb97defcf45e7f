/*
 * Describes one seasonal event as read from JSON: its time window, its collectible items with
 * their currency amounts, the currency target and a reward id.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    public class SeasonalConfig
    {
        public const string TutorialId = "tutorial";
        public const double TutorialMinDuration = 7.0;

        [JsonProperty("id")]
        public string Id;
        [JsonProperty("theme")]
        public string Theme;

        /// <summary>
        /// Newtonsoft's UnixDateTimeConverter reads these values as seconds since the Unix epoch.
        /// </summary>
        [JsonConverter(typeof(UnixDateTimeConverter))]
        [JsonProperty("start")]
        public DateTime StartTime;
        [JsonConverter(typeof(UnixDateTimeConverter))]
        [JsonProperty("end")]
        public DateTime EndTime;

        [JsonProperty("collection_items")]
        public CollectionItemConfig[] CollectionItems = new CollectionItemConfig[0];
        [JsonProperty("currency_needed")]
        public int CurrencyNeeded;
        [JsonProperty("reward")]
        public RewardConfig Reward;

        /// <summary>
        /// Deserialization does not fill this field, so it stays null unless other code builds it.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, CollectionItemConfig> CollectionItemDictionary;

        public class CollectionItemConfig
        {
            [JsonProperty("iso_item_id")]
            public string IsoItemId;
            /// <summary>
            /// These defaults apply when an item omits the key.
            /// </summary>
            [JsonProperty("currency_amount")]
            public int CurrencyAmount = 1;
            [JsonProperty("single_reward")]
            public bool SingleReward = true;
        }

        /// <summary>
        /// Inside SeasonalConfig, this nested type with just an id is the one the Reward field
        /// uses.
        /// </summary>
        public class RewardConfig
        {
            [JsonProperty("id")]
            public string Id;
        }
    }
}
