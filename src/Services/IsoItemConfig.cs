/*
 * Describes one isometric item as Json.NET reads it, with nested classes for coins, unlocking,
 * animation, per-level upgrade and work data, landmark dots and tile connections. Field
 * initializers supply defaults that stay in place when the JSON omits a key. Read-only converters
 * reshape compact JSON: a level map keyed by number becomes an ordered list, a material map
 * becomes a list of positive amounts, and a flat index array becomes coordinate pairs.
 * IsoItemConfigExtensions then derives asset names, level limits and landmark dialogue asset names
 * from a loaded config.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Landmark;

namespace Alsanor.Adv5.Services
{
    public class IsoItemConfig
    {
        /// <summary>
        /// Read from names such as "timer_building"; ConstantsService keys its A/B coefficients by
        /// this type.
        /// </summary>
        [JsonConverter(typeof(SpeedupCostFormulaTypeConverter))]
        public enum SpeedupCostFormulaType
        {
            Cheap,
            Building
        }

        [JsonProperty("id")]
        public string Id;

        /// <summary>
        /// Defaults to an empty instance so it is not null when "coins" is absent.
        /// </summary>
        [JsonProperty("coins")]
        public CoinsConfig Coins = new CoinsConfig();

        [JsonProperty("size")]
        public int Size;

        [JsonProperty("wip")]
        public bool IsAssetWorkInProgress;

        [JsonProperty("dropped_by_box")]
        public bool IsDroppedByBox;

        /// <summary>
        /// Chooses which speedup coefficient pair ConstantsService supplies for this item.
        /// </summary>
        [JsonProperty("upgrade_formula")]
        public SpeedupCostFormulaType SpeedupCostFormula;

        [JsonProperty("category")]
        public IsoItemCategory Category;

        [JsonProperty("shop_category")]
        public ShopCategory ShopCategory;

        [JsonProperty("unlock")]
        public UnlockConfig Unlock = new UnlockConfig();

        /// <summary>
        /// When set, AssetFileName uses this instead of building a name from Id or Category.
        /// </summary>
        [JsonProperty("asset_bundle")]
        public string AssetBundleNameOverride;

        /// <summary>
        /// Stays null when the JSON has no "conns" key.
        /// </summary>
        [JsonProperty("conns")]
        [JsonConverter(typeof(ConnectionConverter))]
        public Connection Connections;

        [JsonProperty("cost")]
        public CostConfig Cost = CostConfig.Empty;

        [JsonProperty("animation")]
        public AnimationConfig Animation = new AnimationConfig();

        [JsonProperty("behaviour")]
        public IsoItemBehaviourConfig Behaviour = new IsoItemBehaviourConfig();

        /// <summary>
        /// The "level" object is keyed by level number; LevelConfigConverter orders it numerically,
        /// and MaxLevel treats the list as starting at level 0.
        /// </summary>
        [JsonConverter(typeof(LevelConfigConverter))]
        [JsonProperty("level")]
        public List<LevelConfig> LevelConfigs = new List<LevelConfig>();

        [JsonProperty("landmark")]
        public LandmarkConfig Landmark;

        [JsonProperty("ground")]
        public string GroundTileId = "200";

        /// <summary>
        /// Has no JsonProperty, so Json.NET binds it only by its own name; otherwise it stays
        /// false.
        /// </summary>
        public bool HighlightBuyButton;

        public class CoinsConfig
        {
            public int Max;

            [JsonProperty("fill_rate")]
            public float FillRate;
        }

        public class UnlockConfig
        {
            [JsonProperty("stars")]
            public int Stars;

            [JsonProperty("chapter")]
            public int Chapter;
        }

        public class AnimationConfig
        {
            [JsonProperty("type")]
            public IsoItemAnimationType Type;

            [JsonProperty("fps")]
            public int Fps = 12;
        }

        public class LevelConfig
        {
            /// <summary>
            /// Bound by field name; GetFlowersAddedOnConstruction reads this from the second level
            /// entry.
            /// </summary>
            public int Flowers;

            [JsonProperty("upgrade")]
            public UpgradeConfig Upgrade = new UpgradeConfig();

            [JsonProperty("work")]
            public WorkConfig Work = new WorkConfig();

            [JsonConverter(typeof(RequiredMaterialConfigConverter))]
            [JsonProperty("materials")]
            public List<RequiredMaterialConfig> RequiredMaterials = new List<RequiredMaterialConfig>();

            public List<DotConfig> Dots = new List<DotConfig>();
        }


        public class UpgradeConfig
        {
            [JsonProperty("duration")]
            public int Duration;
        }

        public class WorkConfig
        {
            [JsonProperty("units")]
            public int TotalWorkRequired;

            /// <summary>
            /// Both defaults apply unless the JSON carries keys matching these field names.
            /// </summary>
            public int UnitsPerWorkStep = 100;

            public System.TimeSpan ContractTime = System.TimeSpan.FromHours(23);
        }

        public class RequiredMaterialConfigConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(System.Type objectType)
            {
                return (objectType == typeof(List<RequiredMaterialConfig>));
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Expects an object that maps material id to amount. On a freshly loaded object, a
                // value's Path is its property name for plain names, so {"wood": 3, "stone": 0}
                // yields one entry, wood with 3, because zero and negative amounts are dropped. A
                // non-integer value makes Value<int> throw.
                var jObject = JObject.Load(reader);
                return jObject.PropertyValues()
                .Select(t => new {Key = t.Path, Value = t.Value<int>()})
                .Where(pair => pair.Value > 0)
                .Select(pair => new RequiredMaterialConfig {Id = pair.Key, Amount = pair.Value})
                .ToList();
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new System.NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
            }
        }

        public class LevelConfigConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(System.Type objectType)
            {
                return (objectType == typeof(List<LevelConfig>));
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                var jobject = JObject.Load(reader);

                // Keys are parsed as integers, so keys 0, 2 and 10 sort as 0, 2, 10 rather than in
                // string order 0, 10, 2; a non-numeric key makes int.Parse throw. List positions
                // are ranks, so gaps close up: keys 0 and 2 land at indices 0 and 1. Each level is
                // deserialized by JsonConvert with default settings, not by the passed serializer.
                return jobject.PropertyValues()
                .Select(t => new { Key = t.Path, Value = JsonConvert.DeserializeObject<LevelConfig>(t.ToString()) })
                .OrderBy(pair => int.Parse(pair.Key)).Select(pair => pair.Value)
                .ToList();
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new System.NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
            }
        }

        public class DotConfig
        {
            [JsonProperty("upgrade")]
            public UpgradeConfig Upgrade = new UpgradeConfig();

            [JsonProperty("flowers")]
            public int Flowers;
        }

        public class LandmarkConfig
        {
            /// <summary>
            /// Defaults to 20 unless the JSON has a key matching the field name.
            /// </summary>
            public int Levels = 20;

            [JsonProperty("flowers")]
            public int FlowersPerLevel;

            [JsonProperty("dots")]
            public DotsConfig Dots;
        }

        public class DotsConfig
        {
            [JsonProperty("flowers")]
            public int FlowersPerDot;

            /// <summary>
            /// Json.NET still fills private fields marked JsonProperty; only GetDotsPerLevel reads
            /// them.
            /// </summary>
            [JsonProperty("amount")]
            private int _dotsPerLevel;

            [JsonProperty("amount_override")]
            private int[] _dotOverridesPerLevel = new int[] {};

            [JsonProperty("upgrade")]
            public UpgradeConfig Upgrade = new UpgradeConfig();

            public int GetDotsPerLevel(int level)
            {
                // Levels are 1-based here, so level 0 or below has no dots.
                if (level < 1)
                {
                    return 0;
                }
                
                // Overrides take priority for the levels they cover, and amount applies past them:
                // with overrides [2, 4] and amount 3, level 1 gives 2, level 2 gives 4 and level 3
                // gives 3.
                if (_dotOverridesPerLevel.Length > 0 && (level-1) < _dotOverridesPerLevel.Length)
                {
                    return _dotOverridesPerLevel[level - 1];
                }

                return _dotsPerLevel;
            }

            public int GetBarsPerLevel(int level)
            {
                // Counts one more dot than configured, times BarsPerDot: 3 dots give 4 ×
                // BarsPerDot bars, and a level with no dots still gets BarsPerDot.
                return GetDotsPerLevel(level) * LandmarkConstants.BarsPerDot + LandmarkConstants.BarsPerDot;
            }
        }

        public class ConnectionConverter : JsonConverter
        {
            public override bool CanWrite { get { return false; } }

            public override bool CanConvert(System.Type objectType)
            {
                return (objectType == typeof(Connection));
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                var obj = JObject.Load(reader);

                // Both "ids" and "index" must be present; GetValue returns null for a missing key,
                // and calling ToObject on that null throws.
                string[] ids = obj.GetValue("ids").ToObject<string[]>();
                int[] indices = obj.GetValue("index").ToObject<int[]>();

                var connectionIndices = new List<IntVector>();
                // The flat array holds X, Y pairs, so [1, 2, 3, 4] becomes (1, 2) and (3, 4); an
                // odd length yields no indices at all while Ids are still kept.
                if (indices.Length % 2 == 0)
                {
                    for (int i = 0; i < indices.Length; i += 2)
                    {
                        var conn = new IntVector { X = indices[i], Y = indices[i + 1] };
                        connectionIndices.Add(conn);
                    }
                }

                return new Connection {Ids = ids, Indices = connectionIndices.ToArray()};
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new System.NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
            }
        }

        public class Connection
        {
            public string[] Ids;
            public IntVector[] Indices;
        }

        public class SpeedupCostFormulaTypeConverter : JsonConverter
        {
            private const string SpeedupCostFormulaTypeCheap = "timer_cheap";
            private const string SpeedupCostFormulaTypeBuilding = "timer_building";

            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(System.Type objectType)
            {
                return (objectType == typeof(SpeedupCostFormulaTypeConverter));
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                var jToken = JToken.Load(reader);
                var configName = jToken.ToString();

                return GetSpeedupCostFormulaType(configName);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new System.NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
            }

            public SpeedupCostFormulaType GetSpeedupCostFormulaType(string configName)
            {
                // Every name except "timer_building" falls back to Cheap, including unknown ones.
                var costFormulaType = SpeedupCostFormulaType.Cheap;
                switch (configName)
                {
                    case SpeedupCostFormulaTypeBuilding:
                        costFormulaType = SpeedupCostFormulaType.Building;
                        break;
                }
                return costFormulaType;
            }

            /// <summary>
            /// Inverse of GetSpeedupCostFormulaType; ConstantsService uses it to locate each type's
            /// JSON section.
            /// </summary>
            public static string GetSpeedupFormulaTypeConfigName(SpeedupCostFormulaType type)
            {
                var configName = SpeedupCostFormulaTypeCheap;
                switch (type)
                {
                    case SpeedupCostFormulaType.Building:
                        configName = SpeedupCostFormulaTypeBuilding;
                        break;
                }
                return configName;
            }
        }
    }

    public static class IsoItemConfigExtensions
    {
        /// <summary>
        /// The override wins and gets an "iso-" prefix unless it already has one; buildings and
        /// landmarks get a per-level name; every other category shares one name. For example,
        /// override "farm" gives "iso-farm", a Building with Id "mill" at level 2 gives
        /// "iso-mill-level-2", and a Ground item gives "iso-ground".
        /// </summary>
        public static string AssetFileName(this IsoItemConfig config, int level)
        {
            if (!string.IsNullOrEmpty(config.AssetBundleNameOverride))
            {
                if (!config.AssetBundleNameOverride.StartsWith("iso-"))
                {
                    return string.Format("iso-{0}", config.AssetBundleNameOverride);
                }

                return string.Format(config.AssetBundleNameOverride);
            }

            if (config.Category == IsoItemCategory.Building || config.Category == IsoItemCategory.Landmark)
            {
                return string.Format("iso-{0}-level-{1}", config.Id, level);
            }

            return string.Format("iso-{0}",
                config.Category.ToString().ToLower());
        }
        
        public static string AssetBundleName(this IsoItemConfig config, int level)
        {       
            var assetFileName = AssetFileName(config, level);
            // Places the file name under "iso_items/", so "iso-ground" becomes
            // "iso_items/iso-ground".
            return string.Format("iso_items/{0}", assetFileName);
        }

        public static int MaxLevel(this IsoItemConfig config)
        {
            // An item without level entries reports 1.
            if (config.LevelConfigs.Count == 0)
            {
                return 1;
            }

            // The list includes a level 0 entry, so six entries (levels 0 to 5) give a maximum of
            // 5.
            return config.LevelConfigs.Count - 1;
        }

        public static int MaxDisplayedLevel(this IsoItemConfig config)
        {
            if (config.LevelConfigs.Count == 0)
            {
                return 1;
            }

            // Buildings show one level fewer: six entries give 5 from MaxLevel and 4 here.
            if (config.Category == IsoItemCategory.Building)
            {
                return config.MaxLevel() - 1;
            }

            return config.MaxLevel();
        }

        public static int GetFlowersAddedOnConstruction(this IsoItemConfig config)
        {
            // Needs at least two level entries, since index 1 is the first level after level 0;
            // with fewer, the indexer throws.
            return config.LevelConfigs[1].Flowers;
        }

        public static string LandmarkDialogueSetId(this IsoItemConfig config)
        {
            return "jj-landmarks";
        }

        public static string LandmarkDialogueAssetName(this IsoItemConfig config)
        {
            // Every item shares one dialogue set, so Id "tower" yields "jj-landmarks-tower.json".
            return string.Format("{0}-{1}.json", config.LandmarkDialogueSetId(), config.Id);
        }
    }

}
