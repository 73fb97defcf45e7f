namespace Alsanor.Adv5.Start
{
    /// <summary>
    /// What a start-up step tells the bootstrap: go on, or stop for a hard reload.
    /// </summary>
    public enum BootstrapState
    {
        Continue,
        PendingHardReload
    }
}
