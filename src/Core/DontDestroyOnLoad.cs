using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Keeps its GameObject when another scene is loaded in place of the current ones; the hard
    /// reload destroys these objects itself.
    /// </summary>
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private void Awake()
        {
            Object.DontDestroyOnLoad(gameObject);
        }
    }
}
