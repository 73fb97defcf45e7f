/*
 * Loads the sprites in one landmark's asset bundle and returns them by item id and level. Init
 * starts a chained load, and only its last step records the item id. Until that load finishes, or
 * when asked about another item, GetIcon returns null. GetIconAsync waits on the same load and
 * then looks again. Dispose clears the cache and the recorded id.
 */
using System;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Landmark;
using Alsanor.Adv5.Services;
using UnityEngine;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Landmark
{
    public class LandmarkIconDownloader : IDisposable
    {
        Dictionary<string, Sprite> cache;

        Future<string> loadingFuture;
        AccumulatedDownloadMonitor downloadMonitor;

        string isoItemId;

        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }

        public void Init(string isoItemId)
        {
            if(this.isoItemId != isoItemId)
            {
                Dispose();
            }

            // Every Init makes a new cache, even for the same id, and the cache is filled only
            // once the bundle's sprites have loaded.
            cache = new Dictionary<string, Sprite>();
            var bundleName = string.Format(AssetBundleConstants.LandmarkBundlePathFormat, isoItemId);
            downloadMonitor = AssetBundleService.CreateDownloadMonitor(bundleName);
            
            loadingFuture = AssetBundleService
                .LoadAssetBundle(bundleName, downloadMonitor)
                .ContinueWith(AssetBundleLoader.LoadAllAssetAsync<Sprite>)
                .ContinueWith(sprites => CacheIcons(sprites))
                .ContinueWith(() => this.isoItemId = isoItemId)
                .StartAndCatch();
        }

        public Sprite GetIcon(string isoItemId, int level)
        {
            if(this.isoItemId != isoItemId)
            {
                return null;
            }
            
            // Sprites are keyed by their asset name, so the name built here must match the name
            // that CacheIcons stores.
            var spriteName = string.Format(AssetBundleConstants.LandmarkSpriteNameFormat, isoItemId, level);
            Sprite sprite;
            if (cache.TryGetValue(spriteName, out sprite))
                return sprite;
            return null;
        }

        public IEnumerator<Sprite> GetIconAsync(string isoItemId, int level, Action<float> onDownloadProgress)
        {
            var sprite = GetIcon(isoItemId, level);
            if (sprite != null)
            {
                return Coroutines.Coroutines.Yield(sprite);
            }

            downloadMonitor.OnProgress += (bundleName, progress) => onDownloadProgress.Invoke(progress);
            // After the load finishes, GetIcon runs again, so the result is still null if no
            // sprite has the expected name.
            return loadingFuture.Await().ContinueWith(() => GetIcon(isoItemId, level));
        }
        
        void CacheIcons(Sprite[] sprites)
        {
            foreach (var sprite in sprites)
            {
                // Dictionary.Add throws if two sprites share a name.
                cache.Add(sprite.name, sprite);
            }
        }

        public void Dispose()
        {
            loadingFuture.SafeDispose();
            cache = null;
            isoItemId = string.Empty;
        }
    }
}
