namespace Alsanor.Adv5.Start
{
    /// <summary>
    /// What a start-up step tells the bootstrap: go on, or stop for a hard reload. Continue and
    /// ContinueExecution are the same value under the two names the start-up code uses.
    /// </summary>
    public enum BootstrapState
    {
        Continue,
        ContinueExecution = Continue,
        PendingHardReload
    }
}
