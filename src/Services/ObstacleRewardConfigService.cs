using System.Collections.Generic;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The rewards for clearing each obstacle, read from the obstacle_rewards config: an object
    /// from obstacle id to its list of rewards.
    /// </summary>
    public class ObstacleRewardConfigService
    {
        private Dictionary<string, List<RewardConfig>> rewards = new Dictionary<string, List<RewardConfig>>();

        public void Init(JSONNode json)
        {
            rewards = JsonConvert.DeserializeObject<Dictionary<string, List<RewardConfig>>>(json.Unwrap()["rewards"].ToString());
        }

        /// <summary>
        /// The rewards for clearing the obstacle; none when it has no entry.
        /// </summary>
        public List<RewardConfig> GetRewards(string obstacleId)
        {
            List<RewardConfig> obstacleRewards;
            return rewards.TryGetValue(obstacleId, out obstacleRewards) ? obstacleRewards : new List<RewardConfig>();
        }
    }
}
