namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// What a HUD counter shows and a doober flies to it.
    /// </summary>
    public enum ResourceType
    {
        Coin,
        Diamond,
        Compass,
        Energy,
        Flower,
        Seasonal
    }
}
