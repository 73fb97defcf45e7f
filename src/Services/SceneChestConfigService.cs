/*
 * Builds weighted drop tables for scene chests from the chests and rarities sections of a config
 * node. Init deserializes the chest list, drops entries whose reward reports invalid and indexes
 * the rest by id. It then reads the per-rarity weights and groups the chests by rarity, using each
 * chest's raw frequency as its weight.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Alsanor.Foundation.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class SceneChestConfig
    {
        [JsonProperty("id")]
        public string Id;

        [JsonProperty("rarity")]
        public Rarity Rarity;

        [JsonProperty("raw_frequency")]
        public int RawFrequency;

        [JsonProperty("reward")]
        public RewardConfig Reward;

        public class RarityConfig
        {
            [JsonProperty("rarity")]
            public Rarity Rarity;

            [JsonProperty("raw_frequency")]
            public int RawFrequency;
        }
    }

    public class SceneChestConfigService
    {
        public Dictionary<Rarity, int> RarityDropTable { get; private set; }
        private Dictionary<string, SceneChestConfig> chests;
        /// <summary>
        /// Keyed by the chest object itself. SceneChestConfig defines no equality, so lookups match
        /// by reference.
        /// </summary>
        private Dictionary<Rarity, Dictionary<SceneChestConfig, int>> chestDropTables;

        public void Init(JSONNode json)
        {
            var unwrappedNode = json.Unwrap();
            chests = JsonConvert.DeserializeObject<List<SceneChestConfig>>(unwrappedNode["chests"].ToString())
                .Where(chest => !chest.Reward.IsInvalid())
                .ToDistinctDictionary(
                    chest => chest.Id,
                    chest => chest
                );
            RarityDropTable = JsonConvert.DeserializeObject<List<SceneChestConfig.RarityConfig>>(unwrappedNode["rarities"].ToString())
                .ToDistinctDictionary(
                    rarity => rarity.Rarity,
                    rarity => rarity.RawFrequency
                );
            // Must come after chests is assigned, because it iterates that dictionary.
            InitChestDropTable();
        }

        /// <summary>
        /// Throws KeyNotFoundException for a rarity that no valid chest has, since the table only
        /// holds rarities met in InitChestDropTable.
        /// </summary>
        public Dictionary<SceneChestConfig, int> ChestDropTable(Rarity rarity)
        {
            return chestDropTables[rarity];
        }

        private void InitChestDropTable()
        {
            chestDropTables = new Dictionary<Rarity, Dictionary<SceneChestConfig, int>>();
            foreach (var chestConfig in chests)
            {
                var rarity = chestConfig.Value.Rarity;
                // The inner table is created on the first chest of each rarity. For example, two
                // rare chests with frequencies 3 and 7 give one rare entry that weighs them 3 to
                // 7.
                if (!chestDropTables.ContainsKey(rarity))
                {
                    chestDropTables.Add(rarity, new Dictionary<SceneChestConfig, int>());
                }
                chestDropTables[rarity]
                    .Add(chestConfig.Value, chestConfig.Value.RawFrequency);
            }
        }
    }
}
