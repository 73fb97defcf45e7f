using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The kind of a reward, read from the config's lower-case names ("energyrefill" is
    /// Energyrefill); Next is a placeholder card and, like Invalid, is never granted.
    /// </summary>
    [JsonConverter(typeof(RewardTypeConverter))]
    public enum RewardType
    {
        Invalid,
        Currency,
        Iso,
        Charactercard,
        Energyrefill,
        Next
    }
}
