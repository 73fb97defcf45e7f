/*
 * Holds two float exchange rates read from JSON: compasses to diamonds, and diamonds to coins.
 */
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    public class CurrencyContantsConfig
    {
        [JsonProperty("compasses_to_diamonds")]
        public float CompassesToDiamonds;

        [JsonProperty("diamonds_to_coins")]
        public float DiamondsToCoins;
    }
}
