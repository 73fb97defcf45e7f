namespace Alsanor.Adv5.Shared
{
    /// <summary>
    /// The moments at which features may show themselves.
    /// </summary>
    public enum TriggerOrigin
    {
        IslandLoaded,
        SceneUnlockPopupClosed
    }
}
