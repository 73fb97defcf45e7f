namespace Alsanor.Utils
{
    /// <summary>
    /// The framework's own log, written through the engine's log.
    /// </summary>
    public static class Log
    {
        public static void Debug(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void InfoFormatted(string format, params object[] args)
        {
            UnityEngine.Debug.LogFormat(format, args);
        }

        public static void Warning(string message)
        {
            UnityEngine.Debug.LogWarning(message);
        }
    }
}
