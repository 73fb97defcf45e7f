namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// How an island item's sprite animates.
    /// </summary>
    public enum IsoItemAnimationType
    {
        None,
        Loop,
        PingPong
    }
}
