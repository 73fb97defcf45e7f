/*
 * Holds per-star scoring bonuses from the boni section of the config, keyed by star count.
 * ItemScores carries no JSON property of its own. Init therefore reads the shared item_scores
 * array separately and assigns that one array to every config.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Alsanor.Foundation.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class SceneScoringConfig
    {
        /// <summary>
        /// Internal but still bound, because Newtonsoft reads non-public members marked with
        /// JsonProperty.
        /// </summary>
        [JsonProperty("stars")]
        internal int Stars;

        public int[] ItemScores = new int[0];
        [JsonProperty("streak_bonus")]
        public int PerfectBonus;

        [JsonProperty("time")]
        public TimeBonusConfig TimeBonus = new TimeBonusConfig();
        [JsonProperty("hint")]
        public ScoreBonusConfig HintBonus = new ScoreBonusConfig();
        [JsonProperty("accuracy")]
        public ScoreBonusConfig AccuracyBonus = new ScoreBonusConfig();
        [JsonProperty("chain")]
        public ScoreBonusConfig ChainBonus = new ScoreBonusConfig();

        public class ScoreBonusConfig
        {
            [JsonProperty("start")]
            public int StartScore;
            [JsonProperty("penalty")]
            public int Penalty;
            [JsonProperty("min")]
            public int MinimumScore;
        }

        /// <summary>
        /// Adds the penalty interval on top of the inherited start, penalty and minimum.
        /// </summary>
        public class TimeBonusConfig : ScoreBonusConfig
        {
            [JsonProperty("penalty_interval")]
            public float PenaltyInterval;
        }
    }

    public class SceneScoringConfigService
    {
        private Dictionary<int, SceneScoringConfig> configs;

        public IEnumerable<SceneScoringConfig> Configs
        {
            get { return configs.Values; }
        }

        public void Init(JSONNode json)
        {
            var unwrappedNode = json.Unwrap();

            var itemScores = JsonConvert.DeserializeObject<int[]>(unwrappedNode["item_scores"].ToString());
            configs = JsonConvert.DeserializeObject<List<SceneScoringConfig>>(unwrappedNode["boni"].ToString())
                .ToDictionary(
                    scoring => scoring.Stars,
                    scoring => scoring
                );
            // Every config receives the same array instance, so changing entries in one config's
            // ItemScores changes them for all configs.
            foreach (var config in configs)
            {
                config.Value.ItemScores = itemScores;
            }
        }

        public SceneScoringConfig GetConfig(int stars)
        {
            // Throws KeyNotFoundException for a star count that is not present in boni.
            return configs[stars];
        }
    }
}
