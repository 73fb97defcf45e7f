using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Alsanor.Coroutines;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// Downloads bundles from the URLs the resolver gives, trying each in turn. Downloads go
    /// through the engine's cache by the bundle's hash, and every bundle fetched is noted in the
    /// DeviceBundleCache.
    /// </summary>
    public class DownloadService
    {
        private readonly NLog.Log Log = NLog.Log.Logger<DownloadService>();
        private readonly IAssetBundleResolver _resolver;

        public DownloadService(IAssetBundleResolver resolver)
        {
            _resolver = resolver;
        }

        /// <summary>
        /// Ends with the bundle; when every URL fails, throws what the last one failed with.
        /// </summary>
        public IEnumerator<AssetBundle> DownloadAssetBundle(IBundleInfo bundleInfo, Action<float> reportProgress = null)
        {
            string[] urls = _resolver.GetUrlsForAsset(bundleInfo, true);
            if (urls == null || urls.Length == 0)
            {
                throw new AssetBundleNotFoundException(bundleInfo.Name);
            }

            return DownloadFrom(bundleInfo, urls, 0, reportProgress);
        }

        private IEnumerator<AssetBundle> DownloadFrom(IBundleInfo bundleInfo, string[] urls, int index, Action<float> reportProgress)
        {
            string url = urls[index];
            Log.Debug("load bundle {0} from {1}", bundleInfo.Name, url);
            return DownloadHelper.DownloadAssetBundleCached(bundleInfo.Name, url, bundleInfo.Hash128, bundleInfo.Crc, reportProgress)
                .ContinueWith(bundle =>
                {
                    Remember(bundleInfo);
                    return bundle;
                })
                .Catch(exception =>
                {
                    Log.Warn("loading bundle {0} from {1} failed: {2}", bundleInfo.Name, url, exception.Message);
                    return index + 1 < urls.Length
                        ? DownloadFrom(bundleInfo, urls, index + 1, reportProgress)
                        : Rethrow(exception);
                });
        }

        private static IEnumerator<AssetBundle> Rethrow(Exception exception)
        {
            ExceptionDispatchInfo.Capture(exception).Throw();
            return null;
        }

        private static void Remember(IBundleInfo bundleInfo)
        {
            var info = bundleInfo as BundleInfo;
            string variant = info != null ? info.Variant : null;
            string hash = bundleInfo.Hash128.ToString();
            var cache = DeviceBundleCache.Get();
            if (cache.BundleInfos.Any(cached => cached.Name == bundleInfo.Name && cached.Variant == (variant ?? string.Empty) && cached.Hash128 == bundleInfo.Hash128))
            {
                return;
            }

            // Only the newest version of a bundle is kept.
            cache.BundleInfos.RemoveAll(cached => cached.Name == bundleInfo.Name && cached.Variant == (variant ?? string.Empty));
            cache.AddBundle(bundleInfo.Name, hash, variant, bundleInfo.Dependencies);
            cache.Save();
        }
    }
}
