// Stand-in for UnityEngine.Input: nothing is pressed unless a test or the start sets the state here.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<int> PressedMouseButtons = new HashSet<int>();
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        public static int touchCount { get; set; }

        public static bool mousePresent { get; set; } = true;

        public static bool GetMouseButton(int button)
        {
            return PressedMouseButtons.Contains(button);
        }

        public static float GetAxis(string axisName)
        {
            return Axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }
    }
}
