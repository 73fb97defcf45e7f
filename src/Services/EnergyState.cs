/*
 * Serialised energy data: current and maximum energy, the next refill time, the end times of the
 * scene discount and of its hidden period, the number of discounts granted and the ids of bought
 * extensions. Dates are stored as Unix timestamps, and DateTime.MinValue marks a time never set,
 * which compares as already passed. Setters call Assert.InWriteMode before writing.
 */
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Alsanor.Adv5.Services
{
    [Serializable]
    public class EnergyState
    {
        [JsonConverter(typeof(UnixDateTimeConverter)), JsonProperty("next")]
        private DateTime nextRefillTime = DateTime.MinValue;
        [JsonProperty("current")]
        private int currentEnergy;
        [JsonProperty("max")]
        private int maxEnergy;
        [JsonConverter(typeof(UnixDateTimeConverter)), JsonProperty("scene_discount")]
        private DateTime sceneDiscount = DateTime.MinValue;
        [JsonConverter(typeof(UnixDateTimeConverter)), JsonProperty("scene_discount_hidden")]
        private DateTime sceneDiscountHidden = DateTime.MinValue;
        [JsonProperty("discounts"), DefaultValue(0)]
        private int discountAmount;
        [JsonProperty("extensions")]
        private List<string> extensions = new List<string>();

        [JsonIgnore]
        public int CurrentEnergy
        {
            get { return currentEnergy; }
            set
            {
                Assert.InWriteMode();
                currentEnergy = value;
            }
        }

        [JsonIgnore]
        public int MaxEnergy
        {
            get { return maxEnergy; }
            set
            {
                Assert.InWriteMode();
                maxEnergy = value;
            }
        }

        [JsonIgnore]
        public DateTime NextRefillTime
        {
            get { return nextRefillTime; }
            set
            {
                Assert.InWriteMode();
                nextRefillTime = value;
            }
        }

        [JsonIgnore]
        public DateTime SceneDiscount
        {
            get { return sceneDiscount; }
            set
            {
                Assert.InWriteMode();
                sceneDiscount = value;
            }
        }

        [JsonIgnore]
        public DateTime SceneDiscountHidden
        {
            get { return sceneDiscountHidden; }
            set
            {
                Assert.InWriteMode();
                sceneDiscountHidden = value;
            }
        }

        [JsonIgnore]
        public int DiscountAmount
        {
            get { return discountAmount; }
            set
            {
                Assert.InWriteMode();
                discountAmount = value;
            }
        }

        /// <summary>
        /// Assigned only in OnDeserializedMethod and it stays unset until then. It wraps the
        /// extensions field itself, so ids added through Extensions land in the list that is
        /// serialised.
        /// </summary>
        [JsonIgnore]
        public GameStateList<string> Extensions { get; private set; }

        /// <summary>
        /// Runs after Json.NET has filled the fields, so the wrapper holds the loaded ids.
        /// </summary>
        [OnDeserialized]
        public void OnDeserializedMethod(StreamingContext context)
        {
            Extensions = new GameStateList<string>(extensions);
        }
    }
}
