using UnityEngine.Assertions;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Checks of the game's rules. The game state may only change in write mode, which the game
    /// state service opens around each change: a setter of the state calls InWriteMode, which fails
    /// outside it.
    /// </summary>
    public static class Assert
    {
        private static bool isWriteMode;

        public static void StartWrite()
        {
            isWriteMode = true;
        }

        public static void FinishWrite()
        {
            isWriteMode = false;
        }

        public static void InWriteMode()
        {
            That(isWriteMode, "The game state may only be changed in write mode.");
        }

        public static void That(bool condition, string message)
        {
            if (!condition)
            {
                throw new AssertionException("Assertion failed", message);
            }
        }
    }
}
