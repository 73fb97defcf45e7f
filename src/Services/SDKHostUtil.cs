using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The GameObjects the SDKs run their callbacks on.
    /// </summary>
    public static class SDKHostUtil
    {
        /// <summary>
        /// Returns the object of that name, made and kept across scene loads on first use, so a
        /// second Init reuses it.
        /// </summary>
        public static GameObject CreateHost(string name)
        {
            var host = GameObject.Find(name);
            if (host == null)
            {
                host = new GameObject(name);
                host.AddComponent<DontDestroyOnLoad>();
            }
            return host;
        }
    }
}
