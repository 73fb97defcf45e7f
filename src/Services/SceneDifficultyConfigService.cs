/*
 * Maps a star count to a difficulty table that gives an item amount for each difficulty level. A
 * custom converter reads the difficulty object, whose keys are level numbers, into an integer
 * dictionary. The extensions find the highest level that has items and look up amounts. The
 * service indexes the difficulties section by star count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Alsanor.Foundation.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class SceneDifficultyConfig
    {
        [JsonProperty("stars")]
        public int Stars;
        [JsonProperty("difficulty")]
        public DifficultyConfig Difficulty;

        [JsonConverter(typeof(SceneDifficultyConfigConverter))]
        public class DifficultyConfig
        {
            /// <summary>
            /// Maps level number to item amount, filled by SceneDifficultyConfigConverter.
            /// </summary>
            public Dictionary<int, int> ItemAmountAtDifficulty = new Dictionary<int, int>();
        }

        public class SceneDifficultyConfigConverter : JsonConverter
        {
            /// <summary>
            /// Returning false means serialization never calls WriteJson, so only reading is
            /// supported.
            /// </summary>
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(List<DifficultyConfig>);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var config = new DifficultyConfig();
                var jObject = JObject.Load(reader);
                var levels = jObject.PropertyValues();
                foreach (var level in levels)
                {
                    // Each property's path is its name within the loaded object, so {"1": 4, "2":
                    // 6} yields levels 1 and 2 with amounts 4 and 6. A non-integer key throws
                    // FormatException, and a repeated key makes Add throw.
                    var key = int.Parse(level.Path);
                    var value = level.Value<int>();
                    config.ItemAmountAtDifficulty.Add(key, value);
                }
                return config;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
            }
        }
    }

    public static class SceneDifficultyConfigExtensions
    {
        public static int GetMaxDifficulty(this SceneDifficultyConfig config)
        {
            // Starting at 0 means a table with no nonzero amount reports 0. Levels whose amount is
            // 0 are skipped, so {1: 4, 2: 6, 3: 0} gives 2.
            var maxDifficulty = 0;
            foreach (var pair in config.Difficulty.ItemAmountAtDifficulty)
            {
                if (pair.Key > maxDifficulty && pair.Value != 0)
                {
                    maxDifficulty = pair.Key;
                }
            }
            return maxDifficulty;
        }

        public static int GetAmountAtDifficulty(this SceneDifficultyConfig config, int difficulty)
        {
            // Throws KeyNotFoundException for a level that is not in the table.
            return config.Difficulty.ItemAmountAtDifficulty[difficulty];
        }
    }

    public class SceneDifficultyConfigService
    {
        private Dictionary<int, SceneDifficultyConfig> configs;

        public IEnumerable<SceneDifficultyConfig> Configs
        {
            get { return configs.Values; }
        }

        public void Init(JSONNode json)
        {
            var unwrappedNode = json.Unwrap();
            // ToDictionary throws ArgumentException if two entries share a star count.
            configs = JsonConvert.DeserializeObject<List<SceneDifficultyConfig>>(unwrappedNode["difficulties"].ToString())
                .ToDictionary(
                    difficulty => difficulty.Stars,
                    difficulty => difficulty
                );
        }

        public SceneDifficultyConfig GetConfig(int stars)
        {
            return configs[stars];
        }
    }
}
