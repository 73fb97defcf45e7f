namespace Alsanor.Adv5.Loading
{
    /// <summary>
    /// The stages whose progress the loading screen adds up.
    /// </summary>
    public enum LoadingID
    {
        Bootstrap,
        Island,
        IslandContent,
        FunnelCaptions
    }
}
