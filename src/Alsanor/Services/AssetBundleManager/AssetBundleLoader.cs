/*
 * Makes sure each bundle is loaded only once. LoadAssetBundle first checks AssetBundleCache, and
 * otherwise shares one PendingLoad per bundle name among every caller that asks while the download
 * runs. A PendingLoad holds the started download future, passes its progress on to each caller's
 * handler, and records its exception so that every caller's Await rethrows it. On success the
 * continuation puts the bundle into AssetBundleCache and drops the pending entry, so later calls
 * are served from the cache. On failure the entry is also dropped, and a failed or cancelled entry
 * still found is replaced by a new download.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Alsanor.Coroutines;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// Loads each bundle once: a loaded bundle comes from the AssetBundleCache, a bundle being
    /// downloaded is awaited by every caller that asks for it meanwhile. Also loads assets out of
    /// loaded bundles.
    /// </summary>
    public class AssetBundleLoader
    {
        private readonly NLog.Log Log = NLog.Log.Logger<AssetBundleLoader>();
        private readonly DownloadService _downloadService;
        /// <summary>
        /// Loads under way, keyed by bundle name and matched case-insensitively like
        /// AssetBundleCache; the download's continuation or its Catch removes the entry.
        /// </summary>
        private readonly Dictionary<string, PendingLoad> _pending = new Dictionary<string, PendingLoad>(StringComparer.OrdinalIgnoreCase);

        public AssetBundleLoader(DownloadService downloadService)
        {
            _downloadService = downloadService;
        }

        public static string GetBundleName(IBundleInfo bundleInfo)
        {
            // A BundleInfo is keyed by its full name with the variant (base "ui" with variant "hd"
            // gives "ui.hd"); any other IBundleInfo falls back to Name, which has no variant.
            var info = bundleInfo as BundleInfo;
            return info != null ? info.BundleName.FullName : bundleInfo.Name;
        }

        public IEnumerator<AssetBundle> LoadAssetBundle(IBundleInfo bundleInfo, Action<float> reportProgress = null)
        {
            string bundleName = GetBundleName(bundleInfo);
            AssetBundle bundle;
            if (AssetBundleCache.TryGet(bundleName, out bundle))
            {
                // Cache hit: served from the cache without starting a download.
                return Coroutines.Coroutines.Yield(bundle);
            }

            PendingLoad pending;
            // A registered entry whose download failed or was cancelled is not reused; a new
            // download replaces it.
            if (!_pending.TryGetValue(bundleName, out pending) || pending.IsFailedOrCancelled)
            {
                pending = new PendingLoad();
                // The first caller's handler is attached before the download starts, so it gets
                // the earliest reports.
                pending.Progress += reportProgress;
                pending.Future = _downloadService.DownloadAssetBundle(bundleInfo, pending.ReportProgress)
                    .ContinueWith(loaded =>
                    {
                        Log.Debug("loaded bundle {0}", bundleName);
                        AssetBundleCache.Add(bundleName, loaded);
                        _pending.Remove(bundleName);
                        return loaded;
                    })
                    .Catch(exception =>
                    {
                        _pending.Remove(bundleName);
                        // Recorded on the PendingLoad so that every caller awaiting it rethrows
                        // the same exception, not just the first.
                        pending.Error = exception;
                    })
                    .Start();
                // If the future already completed inside Start, its continuation has already run
                // and found nothing to remove; registering it now would leave an entry that
                // nothing removes.
                if (!pending.Future.IsCompleted)
                {
                    _pending[bundleName] = pending;
                }
            }
            else
            {
                // A later caller only subscribes to the shared download's progress; a null handler
                // adds nothing.
                pending.Progress += reportProgress;
            }

            // Each caller gets its own enumerator over the same future.
            return pending.Await();
        }

        /// <summary>
        /// Drops the downloads under way; their callers end with an exception.
        /// </summary>
        public void CancelAll()
        {
            foreach (var pending in _pending.Values.ToList())
            {
                pending.Future.SafeDispose();
            }

            // With the entries gone, later calls start new downloads instead of finding the
            // cancelled ones.
            _pending.Clear();
        }

        /// <summary>
        /// Throws AssetBundleNotLoadedException for an unloaded bundle, AssetNotFoundException when
        /// the bundle has no such asset and AssetInvalidContentException when the asset is not a T.
        /// </summary>
        public static IEnumerator<T> LoadAssetAsync<T>(AssetBundle bundle, string assetName) where T : UnityEngine.Object
        {
            if (bundle == null)
            {
                throw new AssetBundleNotLoadedException(null, assetName);
            }

            var request = bundle.LoadAssetAsync<T>(assetName);
            while (!request.isDone)
            {
                yield return null;
            }

            var asset = request.asset as T;
            if (asset == null)
            {
                // A non-null asset of another type, or a name the bundle contains, means the asset
                // exists but is not a T; otherwise it is missing.
                if (request.asset != null || bundle.Contains(assetName))
                {
                    throw new AssetInvalidContentException(bundle.name, assetName, typeof(T).Name);
                }

                throw new AssetNotFoundException(bundle.name, assetName);
            }

            yield return asset;
        }

        /// <summary>
        /// Every asset of the bundle that is a T; none gives an empty array.
        /// </summary>
        public static IEnumerator<T[]> LoadAllAssetAsync<T>(AssetBundle bundle) where T : UnityEngine.Object
        {
            if (bundle == null)
            {
                throw new AssetBundleNotLoadedException(null, null);
            }

            var request = bundle.LoadAllAssetsAsync<T>();
            while (!request.isDone)
            {
                yield return null;
            }

            yield return request.allAssets.OfType<T>().ToArray();
        }

        private sealed class PendingLoad
        {
            public Future<AssetBundle> Future;
            public Exception Error;
            public event Action<float> Progress;

            public bool IsFailedOrCancelled
            {
                // False while Future is unset; a completed future counts as failed only when the
                // Catch recorded an Error.
                get { return Future != null && (Future.IsCancelled || (Future.IsCompleted && Error != null)); }
            }

            public void ReportProgress(float progress)
            {
                // Copied to a local so the handler cannot become null between the check and the
                // call.
                var progressHandler = Progress;
                if (progressHandler != null)
                {
                    progressHandler(progress);
                }
            }

            public IEnumerator<AssetBundle> Await()
            {
                // Yields until the shared future completes or is cancelled.
                while (!Future.IsCompleted && !Future.IsCancelled)
                {
                    yield return null;
                }

                if (Error != null)
                {
                    // ExceptionDispatchInfo keeps the original stack trace when the recorded
                    // exception is rethrown to each caller.
                    ExceptionDispatchInfo.Capture(Error).Throw();
                }

                // Cancellation, as by CancelAll, or a null result ends in
                // AssetBundleNotLoadedException.
                if (Future.IsCancelled || Future.Result == null)
                {
                    throw new AssetBundleNotLoadedException(null, null);
                }

                yield return Future.Result;
            }
        }
    }
}
