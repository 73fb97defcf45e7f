// Stand-in for UnityEngine.Screen: the screen's size, density and sleep setting, settable.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1920;

        public static int height { get; set; } = 1080;

        public static float dpi { get; set; } = 96f;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
