/*
 * Energy tuning values read from JSON. The field initializers act as defaults when a key is
 * missing, and fields without one stay 0.
 */
using Newtonsoft.Json;
using System;

namespace Alsanor.Adv5.Services
{
    public class EnergyConstantsConfig
    {
        /// <summary>
        /// Still read from JSON, but code that uses it gets a warning that points to the energy
        /// state value.
        /// </summary>
        [Obsolete("Use EnergyStateService.EnergyState.MaxEnergy instead.")]
        [JsonProperty("max_energy")]
        public int MaxEnergy = 100;

        [JsonProperty("energy_per_scene")]
        public int EnergyPerScene = 10;

        [JsonProperty("refill_interval")]
        public int RefillInterval = 120;

        [JsonProperty("discount_energy")]
        public int DiscountedEnergyPerScene;

        /// <summary>
        /// No initializer here, so a missing discount_duration gives a zero-length discount.
        /// </summary>
        [JsonProperty("discount_duration")]
        public double SceneEnergyDiscountDuration;

        [JsonProperty("discount_hidden")]
        public double SceneEnergyDiscountHiddenDuration = 30;

        [JsonProperty("discount_max")]
        public int MaxEnergyDiscountsPerDay = 1;

        [JsonProperty("facebook_reward")]
        public string FacebookRewardTierId = "energy.tier5";
    }
}
