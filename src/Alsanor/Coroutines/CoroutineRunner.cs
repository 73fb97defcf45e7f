using UnityEngine;

namespace Alsanor.Coroutines
{
    /// <summary>
    /// The behaviour that runs the library's coroutines. It is made on first use and kept across
    /// scene loads.
    /// </summary>
    public class CoroutineRunner : MonoBehaviour
    {
        private static CoroutineRunner s_instance;

        public static CoroutineRunner Instance
        {
            get
            {
                if (s_instance == null)
                {
                    var gameObject = new GameObject("CoroutineRunner");
                    DontDestroyOnLoad(gameObject);
                    s_instance = gameObject.AddComponent<CoroutineRunner>();
                }

                return s_instance;
            }
        }

        /// <summary>
        /// Stops every running coroutine of the library; later starts run again.
        /// </summary>
        public static void Shutdown()
        {
            if (s_instance != null)
            {
                s_instance.StopAllCoroutines();
            }
        }
    }
}
