/*
 * Wraps Unity's WWW requests in coroutines that yield null until the request is done, then yield
 * the result as their last value. The three bundle methods differ only in the factory that creates
 * the request: uncached, cached by Hash128, or cached by version number. All three share
 * DownloadAssetBundle, which reports progress, checks for errors and disposes of the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// Downloads through WWW, for WebGL and Android's jar: URLs. A failed request throws
    /// RemoteException, data that is not a bundle CorruptAssetBundleException.
    /// </summary>
    public static class WWWHelper
    {
        public static IEnumerator<AssetBundle> DownloadAssetBundleUncached(string bundleName, string url, uint crc = 0, Action<float> reportProgress = null)
        {
            return DownloadAssetBundle(bundleName, () => new WWW(url), reportProgress);
        }

        public static IEnumerator<AssetBundle> DownloadAssetBundleCached(string bundleName, string url, Hash128 hash, uint crc, Action<float> reportProgress = null)
        {
            return DownloadAssetBundle(bundleName, () => WWW.LoadFromCacheOrDownload(url, hash, crc), reportProgress);
        }

        public static IEnumerator<AssetBundle> DownloadAssetBundleCached(string bundleName, string url, uint version, uint crc = 0, Action<float> reportProgress = null)
        {
            return DownloadAssetBundle(bundleName, () => WWW.LoadFromCacheOrDownload(url, (int) version, crc), reportProgress);
        }

        public static IEnumerator<string> DownloadText(string url)
        {
            // The using block disposes of the request when the enumerator finishes or is disposed,
            // including when ThrowOnError throws.
            using (var www = new WWW(url))
            {
                while (!www.isDone)
                {
                    yield return null;
                }

                ThrowOnError(www);
                yield return www.text;
            }
        }

        private static IEnumerator<AssetBundle> DownloadAssetBundle(string bundleName, Func<WWW> createRequest, Action<float> reportProgress)
        {
            using (var www = createRequest())
            {
                while (!www.isDone)
                {
                    if (reportProgress != null)
                    {
                        reportProgress(www.progress);
                    }

                    yield return null;
                }

                ThrowOnError(www);
                var bundle = www.assetBundle;
                // A request without an error can still give no bundle when its data does not load
                // as one.
                if (bundle == null)
                {
                    throw new CorruptAssetBundleException(bundleName);
                }

                if (reportProgress != null)
                {
                    // The final 1 is sent only after the bundle is obtained, so a failed download
                    // never reports completion.
                    reportProgress(1f);
                }

                yield return bundle;
            }
        }

        private static void ThrowOnError(WWW www)
        {
            // A null or empty error string means success; the URL is appended to the message so
            // the failing source can be told apart.
            if (!string.IsNullOrEmpty(www.error))
            {
                throw new RemoteException(www.error + " (" + www.url + ")");
            }
        }
    }
}
