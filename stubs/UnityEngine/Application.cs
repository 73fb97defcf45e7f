// Stand-in for UnityEngine.Application: paths (persistentDataPath is a setting), platform, version, the log events, Quit and OpenURL.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, where these are read-only, platform, version, systemLanguage and
    /// persistentDataPath can be set here, and platform starts as Android and systemLanguage as
    /// English.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = Hugarian
    }

    public static class Application
    {
        private static string _persistentDataPath;
        private static string _dataRoot;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>Log lines below this type are not printed (they still reach the log events).</summary>
        public static LogType PrintLevel = LogType.Log;

        /// <summary>Where the game keeps its files; a setting (ADV5_PERSISTENT_DATA_PATH), by default a folder under the temp directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Environment.GetEnvironmentVariable("ADV5_PERSISTENT_DATA_PATH")
                                          ?? Path.Combine(Path.GetTempPath(), "adv5");
                }

                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        /// <summary>The data folder of the repository (data/): Resources, configs and the CDN; a setting (ADV5_DATA_PATH).</summary>
        public static string DataRoot
        {
            get
            {
                if (_dataRoot == null)
                {
                    _dataRoot = Environment.GetEnvironmentVariable("ADV5_DATA_PATH") ?? FindDataRoot();
                }

                return _dataRoot;
            }
            set { _dataRoot = value; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(DataRoot, "StreamingAssets"); }
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static string version { get; set; } = "1.0.0";

        public static string identifier
        {
            get { return "com.alsanor.adv5"; }
        }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>Set by Quit.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>The last URL given to OpenURL.</summary>
        public static string LastOpenedUrl { get; private set; }

        /// <summary>
        /// Unity closes the player here, but this stub only sets HasQuit and logs the call, so the
        /// code after Quit goes on running.
        /// </summary>
        public static void Quit()
        {
            HasQuit = true;
            RaiseLog("Application.Quit", "", LogType.Log);
        }

        /// <summary>
        /// Unity opens the URL in a browser, but this stub only keeps it in LastOpenedUrl and logs
        /// it.
        /// </summary>
        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            RaiseLog("Application.OpenURL " + url, "", LogType.Log);
        }

        internal static void RaiseLog(string message, string stackTrace, LogType type)
        {
            if (type <= LogType.Warning || type == LogType.Exception || PrintLevel == LogType.Log)
            {
                Console.WriteLine("[" + type + "] " + message);
            }

            logMessageReceived?.Invoke(message, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(message, stackTrace, type);
        }

        private static string FindDataRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "data");
                if (Directory.Exists(Path.Combine(candidate, "Resources")) || Directory.Exists(Path.Combine(candidate, "config")))
                {
                    return candidate;
                }
            }

            return Path.Combine(Directory.GetCurrentDirectory(), "data");
        }
    }
}
