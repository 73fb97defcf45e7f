using System;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Compares the local client version with the minimum and store versions that the server JSON
    /// gives for the current platform. Init must run before NeedsUpdate or CanUpdate. Emoji support
    /// is decided from the Android API level, which is read once through JNI and kept for later
    /// calls.
    /// </summary>
    public class VersionService
    {

        [Inject]
        public ClientConfigService ClientConfigService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        private Version minVersion;
        private Version storeVersion;
        private int androidApiLevel = 0;

        public void Init(JSONNode json)
        {
            ErrorAnalyticsService.AddBreadcrumb("init version service");
            minVersion = ParseMinVersion(json);
            storeVersion = ParseStoreVersion(json);
        }

        public bool NeedsUpdate () {
            // Uses System.Version ordering: local 1.4.2 is below a minimum of 1.5.0, so an update
            // is required. A missing component counts as lower, so 1.4 is below 1.4.0.
            return ClientConfigService.LocalVersion < minVersion;
        }

        public bool CanUpdate () {
            return ClientConfigService.LocalVersion < storeVersion;
        }

        public bool HasEmojiSupport()
        {
            // Platforms other than Android always support emojis
            if (Application.platform != RuntimePlatform.Android)
            {
                return true;
            }
            // Android supports emojis only from a certain API level onwards
            return GetAndroidApiLevel() >= Core.NotificationConstants.AndroidApiLevelSupportingEmoji;
        }

        private Version ParseMinVersion(JSONNode json) {
            // The value is found at client, then the platform name, then min_version.
            return new Version(json.Unwrap()["client"][Alsanor.Services.AssetBundleManager.Platform.GetPlatformName()]["min_version"]
                .AsString());
        }

        private Version ParseStoreVersion(JSONNode json) {
            return new Version(json.Unwrap()["client"][Alsanor.Services.AssetBundleManager.Platform.GetPlatformName()]["store_version"]
                .AsString());
        }

        private int GetAndroidApiLevel()
        {
            // Zero means the API level has not been read. A failed or non-Android lookup is
            // swallowed and leaves 0, so the next call tries again.
            if (androidApiLevel == 0)
            {
                try
                {
                    var androidOsBuildVersion = new AndroidJavaClass("android.os.Build$VERSION");
                    androidApiLevel  = androidOsBuildVersion.GetStatic<int>("SDK_INT");
                }
                catch (Exception)
                {
                }
            }
            return androidApiLevel;
        }
    }
}
