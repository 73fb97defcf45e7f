/*
 * Performs a full in-game restart. Init first destroys every object carrying the DontDestroyOnLoad
 * component, so none of them survive into the new scene. It then disposes the ads, persistence,
 * purchasing, scheduler, asset bundle, error handler, audio, energy and seasonal services and
 * shuts down the coroutine runner. Only after that does it load the "Start" scene.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;
using Alsanor.Services.ErrorAnalytics;

namespace Alsanor.Adv5.HardReload 
{
    public class HardReloadController : SceneController<HardReloadController, HardReloadRoot>
    {
        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }

        [Inject]
        public EnergyStateService EnergyStateService { private get; set; }

        [Inject]
        public SeasonalStateService SeasonalStateService { private get; set; }

        [Inject]
        public InAppPurchasingService InAppPurchasingService { private get; set; }

        [Inject]
        public IPersistenceStoreProxy PersistenceStoreProxy { private get; set; }

        [Inject]
        public IVideoAdsService VideoAdsService { private get; set; }

        public override IEnumerator Init()
        {
            // DestroyOwner is called on each component found, to remove the object that carries
            // it.
            foreach (var entity in FindObjectsOfType<DontDestroyOnLoad>()) {
                entity.DestroyOwner();
            }

            VideoAdsService.SafeDispose();
            PersistenceStoreProxy.Dispose();
            InAppPurchasingService.SafeDispose();
            Scheduler.SafeDispose();
            AssetBundleService.SafeDispose();
            // Runs right after the asset bundle service is disposed: if the cache still holds
            // bundles, it logs a warning and clears them.
            DoubleCheckAssetBundleCacheCleared();
            GlobalErrorHandler.Instance.SafeDispose();
            AudioService.SafeDispose();
            EnergyStateService.SafeDispose();
            SeasonalStateService.SafeDispose();
            CoroutineRunner.Shutdown();

            // Unity's SceneManager.LoadScene performs the load on the next frame, so the base Init
            // below still runs in this scene.
            SceneManager.LoadScene("Start");
            return base.Init();
        }

        private void DoubleCheckAssetBundleCacheCleared() {
            if (AssetBundleCache.HasBundles()) {
                Log.Warning("AssetBundles not cleared");
                AssetBundleCache.Clear();
            }
        }
    }
}
