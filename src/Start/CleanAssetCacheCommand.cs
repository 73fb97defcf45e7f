/*
 * Caps Unity's default asset bundle cache and, when a PlayerPrefs flag equals 1, clears that cache
 * once.
 */
namespace Alsanor.Adv5.Start
{

    using Services;
    using Core;
    using UnityEngine;

    public class CleanAssetCacheCommand : ICommand
    {
        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public void Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("clean asset cache");
            Cache cache = Caching.defaultCache;
            // 150 * 1024 * 1024 = 157,286,400 bytes; the L suffixes keep the product in long
            // arithmetic.
            cache.maximumAvailableStorageSpace = 150L * 1024L * 1024L;
            bool shouldCleanCache = PlayerPrefs.GetInt(PlayerPrefsConstants.CleanAssetCache) == 1;
            if (shouldCleanCache) {
                // The flag is reset and saved before ClearCache, so the clear does not repeat on
                // the next start, even if ClearCache returns false.
                PlayerPrefs.SetInt(PlayerPrefsConstants.CleanAssetCache, 0);
                PlayerPrefs.Save();
                bool cleared = Caching.ClearCache();
                Debug.LogWarningFormat("cleaning cache: {0}", cleared);
            }
        }
    }
}
