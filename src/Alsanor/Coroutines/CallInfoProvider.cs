namespace Alsanor.Coroutines
{
    /// <summary>
    /// An operation that can tell where in the code it was made, for the execution context's trace.
    /// </summary>
    public interface CallInfoProvider
    {
        string GetCallInfo();
    }
}
