namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Rarity of cards, chests and materials, rarest last, so a higher value is rarer.
    /// </summary>
    public enum Rarity
    {
        None,
        Common,
        Rare,
        Epic
    }
}
