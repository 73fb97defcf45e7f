/*
 * Builds drop tables for star boxes and mastery boxes from JSON. Each box type gets one table per
 * card slot, and each table maps card entries to their raw frequency weights. Callers fetch a
 * slot's table by box type and slot index. Init also reads a numeric threshold from the same JSON
 * node.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Foundation.Json;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    /**
     * Config for a single card in a star box.
     */
    public class BoxCardConfig
    {
        /// <summary>
        /// A shared entry whose reward type is Invalid.
        /// </summary>
        [JsonIgnore]
        public static BoxCardConfig Invalid = new BoxCardConfig { Reward = new RewardConfig { Type=RewardType.Invalid } };

        [JsonProperty("card_id")]
        public string CardId;

        [JsonProperty("rarity")]
        public Rarity Rarity;

        [JsonProperty("raw_frequency")]
        public int RawFrequency;

        [JsonProperty("reward")]
        public RewardConfig Reward;
    };

    /**
     * Config for all star boxes.
     */
    public class StarBoxConfigService
    {

        /// <summary>
        /// Each box type gets this many slot tables, indexed 0 to 2.
        /// </summary>
        public const int CardsPerBox = 3;
        public int InjectSeasonalThreshold { get; private set; }

        /**
         * Mapping of BoxType -> CardIndex -> DropEntry.
         */
        private Dictionary<BoxType, Dictionary<BoxCardConfig, int>[]> dropTables;

        public void Init(JSONNode json)
        {
            JSONNode i = json.Unwrap();
            // Read from the "sinject_threshold" key of the unwrapped node.
            InjectSeasonalThreshold = i["sinject_threshold"].AsInt();
            dropTables = new Dictionary<BoxType, Dictionary<BoxCardConfig, int>[]>() {
                { BoxType.StarBox, CreateBoxConfigs(i["star_boxes"]) },
                { BoxType.MasteryBox, CreateBoxConfigs(i["mastery_boxes"]) }
            };
        }

        /// <summary>
        /// card is a zero-based slot index. A value outside 0 to 2 throws IndexOutOfRangeException,
        /// and a box type Init did not add throws KeyNotFoundException.
        /// </summary>
        public Dictionary<BoxCardConfig, int> GetStarBoxDropTableForCard (BoxType type, int card)
        {
            return dropTables [type] [card];
        }

        private Dictionary<BoxCardConfig, int>[] CreateBoxConfigs(JSONNode json) {
            var configList = JsonConvert.DeserializeObject<List<BoxCardConfig>>(json.ToString());
            var dropTable = new Dictionary<BoxCardConfig, int>[CardsPerBox];
            for (var i = 0; i < dropTable.Length; i++)
            {
                // Slot i collects the entries whose CardId is "card" + (i + 1), so slot 0 gets
                // "card1". Entries with any other id appear in no table. ToDictionary runs the
                // filter at once, so the lambda sees the current i. Each deserialized entry is a
                // separate object, so it becomes a separate key.
                dropTable[i] = configList
                    .Where(c => c.CardId == "card" + (i + 1))
                    .ToDictionary(c => c, c => c.RawFrequency);
            }

            return dropTable;
        }
    }
}
