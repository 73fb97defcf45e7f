/*
 * Turns iso item states or configs into distinct asset bundle names and downloads those bundles
 * through the asset bundle service. A missing bundle or config is logged as a warning instead of
 * failing the download. IsoItemDownloader holds the name mapping and the plain downloads.
 * IslandIsoItemDownloader overrides the per-bundle downloads to register each loaded bundle with
 * the sprite registry. It also adds a single-item download that afterwards swaps the item's sprite
 * and animation in its view controller.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NLog;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Island
{
    public class IslandIsoItemDownloader : IsoItemDownloader
    {
        [Inject]
        public IsoItemSpriteRegistry IsoItemSpriteRegistry { private get; set; }
        
        [Inject]
        public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }

        private readonly Log Log = Log.Logger<IslandIsoItemDownloader>();

        /// <summary>
        /// Loads the bundle for the item's current level without a progress monitor, then updates
        /// the item's view. The chain is started here and its future is returned.
        /// </summary>
        public Future<object> DownloadAndSwapVisuals(Services.IsoItemState isoItem)
        {
            return DownloadAssetBundle(isoItem.Id, isoItem.AssetBundleLevel(), null)
                .OnComplete(() => SwapSprite(isoItem))
                .StartAndCatch();
        }

        public override IEnumerator DownloadAssetBundle(string isoItemId, int isoItemLevel, DownloadMonitor monitor)
        {           
            OptionalResult<Services.IsoItemConfig> config = IsoItemConfigService.GetConfig(isoItemId);

            if (config.HasValue)
            {
                Services.IsoItemConfig item = config.Value;
                string assetBundleName = item.AssetBundleName(isoItemLevel);

                return AssetBundleService
                    .LoadAssetBundle(assetBundleName, monitor)
                    .Catch(exception =>
                    {
                        Log.Warn("No asset bundle found for: {0}", isoItemId);
                        return null;
                    })
                    .OnComplete(RegisterAssets);
            }

            Log.Warn("No config found for: {0}", isoItemId);
            return Coroutines.Coroutines.Empty();
        }

        protected override IEnumerator DownloadAssetBundle(string assetBundleName, DownloadMonitor monitor)
        {
            return AssetBundleService
                .LoadAssetBundle(assetBundleName, monitor)
                .Catch(exception =>
                {
                    Log.Warn("No asset bundle found for: {0}", assetBundleName);
                    return null;
                })
                .OnComplete(RegisterAssets);
        }

        private void RegisterAssets(AssetBundle bundle)
        {
            // A null bundle arrives here from the Catch branches after a failed load.
            if (bundle != null)
            {
                IsoItemSpriteRegistry.Register(bundle);
            }
        }

        private void SwapSprite(Services.IsoItemState isoItem)
        {
            Sprite sprite = IsoItemSpriteRegistry.GetSprite(isoItem, false);
            Sprite[] animationFrames = IsoItemSpriteRegistry.GetAnimationFrames(isoItem);
            IsoItemViewController viewController = IsoItemViewControllerService.GetViewController(isoItem);
            if (viewController != null)
            {
                viewController.SetSprite(sprite);

                // Animation frames are applied only when the registry returned some; otherwise
                // only the static sprite is set.
                if (!animationFrames.IsNullOrEmpty())
                {
                    viewController.SetAnimation(animationFrames);
                }
            }
        }
    }

    public class IsoItemDownloader
    {
        private readonly Log Log = Log.Logger<IsoItemDownloader>();

        [Inject]
        public Services.IsoItemConfigService IsoItemConfigService { get; set; }

        [Inject]
        public Services.AssetBundleService AssetBundleService { get; set; }

        public virtual IEnumerator DownloadAssetBundles(IEnumerable<Services.IsoItemState> isoItems,
            DownloadMonitor downloadMonitor = null, bool downloadNextLevels = false)
        {
            // Starts one download per distinct name. With downloadNextLevels set, each item's next
            // bundle level is fetched instead of its current one.
            return GetAssetBundleNames(isoItems, downloadNextLevels).StartAllAndAwait(
                assetBundleName => DownloadAssetBundle(assetBundleName, downloadMonitor));
        }

        public virtual IEnumerator DownloadAssetBundles(IEnumerable<Services.IsoItemConfig> configs, int level,
            DownloadMonitor downloadMonitor = null)
        {
            return GetAssetBundleNames(configs, level).StartAllAndAwait(assetBundleName => DownloadAssetBundle(assetBundleName, downloadMonitor));
        }

        public virtual IEnumerable<string> GetAssetBundleNames(IEnumerable<Services.IsoItemState> isoItems,
            bool isNextLevel = false)
        {
            // Items that share a config and level map to the same bundle name, and Distinct
            // collapses them, so each bundle is requested once.
            return isoItems.Select(isoItem =>
            {
                int level = isNextLevel ? isoItem.NextAssetBundleLevel() : isoItem.AssetBundleLevel();
                return isoItem.Config.AssetBundleName(level);
            }).Distinct();
        }

        public virtual IEnumerable<string> GetAssetBundleNames(IEnumerable<Services.IsoItemConfig> configs, int level)
        {
            return configs.Select(config =>
            {
                // The requested level is clamped into 1..MaxLevel for each config. For example,
                // with MaxLevel 5, a request for level 1 uses level 1, while a request for level 7
                // uses level 5.
                int finalLevel = Mathf.Clamp(level, 1, config.MaxLevel());
                return config.AssetBundleName(finalLevel);
            }).Distinct();
        }

        /// <summary>
        /// Resolves the config by item id first. An unknown id logs a warning and yields an empty
        /// coroutine rather than throwing. This overload takes three arguments, so the one-name
        /// lambdas in DownloadAssetBundles call the protected two-argument overload below.
        /// </summary>
        public virtual IEnumerator DownloadAssetBundle(string isoItemId, int isoItemLevel, DownloadMonitor monitor)
        {
            OptionalResult<Services.IsoItemConfig> config = IsoItemConfigService.GetConfig(isoItemId);

            if (config.HasValue)
            {
                Services.IsoItemConfig item = config.Value;
                string assetBundleName = item.AssetBundleName(isoItemLevel);

                return AssetBundleService
                    .LoadAssetBundle(assetBundleName, monitor)
                    .Catch(exception =>
                    {
                        Log.Warn("No asset bundle found for: {0}", isoItemId);
                        return null;
                    });
            }

            Log.Warn("No config found for: {0}", isoItemId);
            return Coroutines.Coroutines.Empty();
        }

        protected virtual IEnumerator DownloadAssetBundle(string assetBundleName, DownloadMonitor monitor)
        {
            return AssetBundleService
                .LoadAssetBundle(assetBundleName, monitor)
                .Catch(exception =>
                {
                    Log.Warn("No asset bundle found for: {0}", assetBundleName);
                    return null;
                });
        }
    }
}
