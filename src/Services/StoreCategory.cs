using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The store page a product is listed on; read from the config's lower-case names.
    /// </summary>
    [JsonConverter(typeof(StoreCategoryConverter))]
    public enum StoreCategory
    {
        None,
        Diamonds,
        Coins,
        Sales,
        Starbox
    }
}
