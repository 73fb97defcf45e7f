/*
 * Maps the running platform to the folder name that Unity's build targets give bundles; each
 * desktop editor shares its player's folder.
 */
using UnityEngine;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// The platform folder bundles are built into, named as Unity's build targets are.
    /// </summary>
    public static class Platform
    {
        public static string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WebGLPlayer:
                    return "WebGL";
                case RuntimePlatform.WindowsPlayer:
                // The editor reads the same bundle folder as the player on its operating system.
                case RuntimePlatform.WindowsEditor:
                    return "StandaloneWindows";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "StandaloneOSX";
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.LinuxEditor:
                    return "StandaloneLinux64";
                default:
                    // Any other platform uses the name of its RuntimePlatform enum member
                    // unchanged as the folder.
                    return Application.platform.ToString();
            }
        }
    }
}
