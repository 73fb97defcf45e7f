namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The shop tab an island item is sold under.
    /// </summary>
    public enum ShopCategory
    {
        None,
        Buildings,
        Decorations,
        Seasonal
    }
}
