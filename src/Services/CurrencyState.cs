/*
 * Holds the player's three currency balances as part of the saved user state. JSON reads and
 * writes the private fields directly, while game code uses the properties, whose setters each call
 * Assert.InWriteMode before writing.
 */
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using System;

namespace Alsanor.Adv5.Services
{
    [Serializable]
    public class CurrencyState
    {
        /// <summary>
        /// The JsonProperty names are the keys in saved data, so renaming them would stop existing
        /// saves from filling these fields.
        /// </summary>
        [JsonProperty("coins")]
        private int coins;
        [JsonProperty("diamonds")]
        private int diamonds;
        [JsonProperty("compasses")]
        private int compasses;

        [JsonIgnore]
        public int Coins
        {
            get { return coins; }
            set
            {
                Assert.InWriteMode();
                coins = value;
            }
        }

        [JsonIgnore]
        public int Diamonds
        {
            get { return diamonds; }
            set
            {
                Assert.InWriteMode();
                diamonds = value;
            }
        }

        [JsonIgnore]
        public int Compasses
        {
            get { return compasses; }
            set
            {
                Assert.InWriteMode();
                compasses = value;
            }
        }
    }
}
