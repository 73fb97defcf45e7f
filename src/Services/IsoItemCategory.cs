using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// What an island item is; read from the config's lower-case names.
    /// </summary>
    [JsonConverter(typeof(IsoItemCategoryConverter))]
    public enum IsoItemCategory
    {
        Ground,
        Decoration,
        Building,
        Landmark,
        Obstacle,
        Region
    }
}
