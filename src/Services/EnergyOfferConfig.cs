/*
 * Describes an energy offer from JSON: product id, refill amount, cost, an optional extension
 * amount and the id of an extension it requires. Its extensions classify the offer from those
 * fields.
 */
using System;
using Alsanor.Json.Models;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    public class EnergyOfferConfig
    {
        [JsonProperty("prod_id")]
        public string Id;

        [JsonProperty("refill")]
        public int Refill;

        /// <summary>
        /// Has no JsonProperty, so Newtonsoft matches it by its member name.
        /// </summary>
        public CostConfig Cost;

        [JsonProperty("extend_by")]
        public int ExtendByAmount;

        [JsonProperty("requires")]
        public string RequiredExtensionId;
    }

    public static class EnergyOfferConfigExtensions
    {
        public static bool IsEnergyExtension(this EnergyOfferConfig config)
        {
            return config.ExtendByAmount > 0;
        }

        public static bool RequiresEnergyExtension(this EnergyOfferConfig config)
        {
            return !String.IsNullOrEmpty(config.RequiredExtensionId);
        }

        public static string TrackingSubType(this EnergyOfferConfig config)
        {
            // Extension offers report "extension", and every other offer reports an empty string.
            return !config.IsEnergyExtension() ? String.Empty : "extension";
        }
    }
}
