/*
 * Flags read from an item's "behaviour" object through snake_case JSON keys; a key absent from the
 * JSON leaves its flag false.
 */
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    public class IsoItemBehaviourConfig
    {
        [JsonProperty("can_be_sold")]
        public bool canBeSold;

        [JsonProperty("can_be_moved")]
        public bool canBeMoved;

        [JsonProperty("can_be_bought_again")]
        public bool canBeBoughtAgain;

        [JsonProperty("is_connectable")]
        public bool IsConnectable;
    }
}
