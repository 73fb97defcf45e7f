/*
 * A reward entry read from JSON with a type, an id and an amount. The extensions read Id as a
 * currency or a rarity by title-casing it and parsing it into the enum, with None as the fallback.
 */
using Newtonsoft.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class RewardConfig
    {
        [JsonProperty("type")]
        public RewardType Type;

        [JsonProperty("id")]
        public string Id;

        [JsonProperty("amount")]
        public int Amount;
    }

    public static class RewardConfigExtensions
    {
        public static CurrencyType GetCurrencyType(this RewardConfig config)
        {
            return EnumUtil.Parse(config.Id.ToTitleCase(), CurrencyType.None);
        }

        public static Rarity GetMaterialRarity(this RewardConfig config)
        {
            return EnumUtil.Parse(config.Id.ToTitleCase(), Rarity.None);
        }

        public static bool IsInvalid(this RewardConfig config)
        {
            // Next counts as invalid as well as Invalid.
            return config.Type == RewardType.Invalid || config.Type == RewardType.Next;
        }
    }
}
