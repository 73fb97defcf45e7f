/*
 * Holds two float cooldowns read from snake_case JSON keys; a key missing from the JSON leaves its
 * value at zero.
 */
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    public class HintConstantsConfig
    {
        [JsonProperty("adventure_cooldown")]
        public float AdventureCooldown;

        [JsonProperty("hiddenobject_cooldown")]
        public float HiddenObjectCooldown;
    }
}
