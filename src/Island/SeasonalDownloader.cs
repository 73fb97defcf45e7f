using System.Collections;
using UnityEngine;
using Alsanor.Coroutines;
using Alsanor.Adv5.Services;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    ///     Downloads seasonal assets and registers them in <see cref="SeasonalSpriteRegistry" />.
    /// </summary>
    public class SeasonalDownloader
    {
        [Inject]
        public Services.SeasonalStateService SeasonalStateService { private get; set; }

        [Inject]
        public Services.AssetBundleService AssetBundleService { private get; set; }

        [Inject]
        public SeasonalSpriteRegistry SeasonalSpriteRegistry { private get; set; }

        /// <summary>
        ///     True if the seasonal downloader was downloaded and registered the seasonal sprites.
        /// </summary>
        public bool IsLoaded { get; private set; }

        /// <summary>
        ///     Downloads the seasonal asset bundle of the active season.
        ///     If no active season is active this returns an empty coroutine.
        /// </summary>
        /// <param name="monitor">optional download progress monitor</param>
        /// <returns>coroutine</returns>
        public IEnumerator DownloadAssetBundlesForActiveSeason(DownloadMonitor monitor = null)
        {
            // Reset first so a new download attempt reports not loaded until its bundle registers.
            IsLoaded = false;

            if (SeasonalStateService.IsSeasonalActive)
            {
                string assetBundleName = SeasonalStateService.SeasonalState.Config.GetAssetBundleName();
                return AssetBundleService.LoadAssetBundleIfAvailable(assetBundleName, RegisterAssets, monitor);
            }
            else
            {
                // With no active season IsLoaded stays false.
                return Coroutines.Coroutines.Empty();
            }
        }

        private void RegisterAssets(AssetBundle bundle)
        {
            SeasonalSpriteRegistry.Register(bundle);
            IsLoaded = true;
        }
    }
}
