/*
 * Reads the client config file bundled under Resources and exposes its values. Init parses the
 * file once, keeps the result and builds LocalVersion from its version string. Init must run
 * first, because every property getter reads the stored config. GetConfigVersion cuts LocalVersion
 * down to major.minor.0. GetAndroidVersionCode asks the Android package manager through JNI and
 * keeps the answer for later calls.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    public class ClientConfigService
    {
        private ClientConfig config;
        /// <summary>
        /// Zero means the version code has not been read yet.
        /// </summary>
        private int androidVersionCode = 0;

        public Version LocalVersion { get; private set; }
        public string AssetResolution { get { return config.AssetResolution; } }
        public int BuildNumber { get { return config.BuildNumber; } }
        public string FacebookId { get { return config.FacebookID; } }
        public string AssetBundleVersion { get { return config.AssetBundleVersion; } }

        public void Init()
        {
            config = ParseClientConfig();
            LocalVersion = new Version(config.ClientVersion);
        }

        public string GetClientAssetResolution()
        {
            return AssetResolution;
        }

        private ClientConfig ParseClientConfig()
        {
            TextAsset text = Resources.Load("config/client") as TextAsset;

            return JSON.Deserialize<ClientConfig>(text.text);
        }

        public int GetAndroidVersionCode()
        {
            // A failed or non-Android lookup is swallowed and leaves the value at 0, so the JNI
            // query runs again on the next call.
            if (androidVersionCode == 0)
            {
                try
                {
                    var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                    var packageName = currentActivity.Call<String>("getPackageName");
                    var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
                    androidVersionCode = packageInfo.Get<int>("versionCode");
                }
                catch (Exception)
                {
                }
            }
            return androidVersionCode;
        }

        public string GetConfigVersion()
        {
            var version = LocalVersion;
            // The patch number is replaced with 0, so builds that differ only in patch get the
            // same string: 1.4.7 becomes "1.4.0".
            version = new Version(version.Major, version.Minor, 0);
            return version.ToString();
        }
    }
}
