/*
 * Describes a store product from JSON: id, category, price, rewards and an active flag. An
 * extension picks the id of its first reward of type Iso.
 */
using System;
using Newtonsoft.Json;
using System.Linq;

namespace Alsanor.Adv5.Services
{
    public class StoreProductConfig
    {
        [JsonProperty("prod_id")]
        public string Id;

        [JsonProperty("category")]
        public StoreCategory Category;

        [JsonProperty("price")]
        public float USDPrice;

        [JsonProperty("rewards")]
        public RewardConfig[] Rewards;

        /// <summary>
        /// Initialized to true and marked DefaultValue(true), so a product without an "active"
        /// field stays active.
        /// </summary>
        [JsonProperty("active")]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsActive = true;
    }

    public static class StoreProductConfigExtensions
    {
        public static string GetIsoItemRewardId(this StoreProductConfig config)
        {
            // FirstOrDefault yields null when no reward has type Iso.
            return config.Rewards.Where(reward => reward.Type == RewardType.Iso).Select(reward => reward.Id).FirstOrDefault();
        }
    }
}
