// Stand-in for UnityEngine.Input: no mouse button, key or axis is pressed; touchCount and mousePresent keep what is set.
namespace UnityEngine
{
    public static class Input
    {
        public static int touchCount { get; set; }

        public static bool mousePresent { get; set; } = true;

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }
}
