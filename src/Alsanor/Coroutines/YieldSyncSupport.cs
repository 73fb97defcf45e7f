namespace Alsanor.Coroutines
{
    /// <summary>
    /// An enumerator that can tell, without running a frame, that it ends at once; its result is
    /// then its Current.
    /// </summary>
    public interface YieldSyncSupport
    {
        bool Probe();
    }
}
