using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// How many flowers the lighthouse landmark brings to a player who played before it came out,
    /// read from the "steps" of the landmark_migration config: each step gives its flowers to a
    /// player with at least its max_flowers, and the highest step reached counts.
    /// </summary>
    public class LandmarkMigrationConfigService
    {
        private List<Step> steps = new List<Step>();

        public void Init(JSONNode json)
        {
            steps = JsonConvert.DeserializeObject<List<Step>>(json.Unwrap()["steps"].ToString())
                .OrderBy(step => step.MaxFlowers)
                .ToList();
        }

        /// <summary>
        /// Reads the player's flowers from before the landmark; the iso items of the state are not
        /// set up yet at migration time, so only the flowers decide.
        /// </summary>
        public int FlowersToAdd(int maxFlowers, List<IsoItemState> isoItems)
        {
            var reached = steps.LastOrDefault(step => step.MaxFlowers <= maxFlowers);
            return reached == null ? 0 : reached.Flowers;
        }

        private class Step
        {
            [JsonProperty("max_flowers")]
            public int MaxFlowers;

            [JsonProperty("flowers")]
            public int Flowers;
        }
    }
}
