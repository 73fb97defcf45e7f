namespace Alsanor.Logging
{
    /// <summary>
    /// The framework services' log, written through the engine's log.
    /// </summary>
    public static class Log
    {
        public static void Error(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
