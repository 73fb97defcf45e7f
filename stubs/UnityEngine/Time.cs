// Stand-in for UnityEngine.Time: game time advanced by the EngineLoop one fixed step a frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return time; }
        }

        public static float deltaTime { get; private set; } = 1f / 30f;

        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds;
            time += seconds;
            frameCount++;
        }
    }
}
