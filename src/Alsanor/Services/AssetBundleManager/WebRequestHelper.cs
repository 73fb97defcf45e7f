/*
 * Wraps UnityWebRequest downloads as enumerators that a coroutine runner steps once per frame.
 * Each yields null while its request is in flight and yields the result as its last element. The
 * three asset bundle entry points differ only in which GetAssetBundle overload their factory
 * calls, and all run through DownloadAssetBundle. Errors are thrown from MoveNext, so they surface
 * where the caller steps the enumerator. The using block disposes the request once the enumerator
 * ends or is disposed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// Downloads through UnityWebRequest. A failed request throws RemoteException, data that is not
    /// a bundle CorruptAssetBundleException.
    /// </summary>
    public static class WebRequestHelper
    {
        /// <summary>
        /// A crc of 0 asks Unity to skip the CRC check, and nothing is cached.
        /// </summary>
        public static IEnumerator<AssetBundle> DownloadAssetBundleUncached(string bundleName, string url, uint crc = 0, Action<float> reportProgress = null)
        {
            return DownloadAssetBundle(bundleName, () => UnityWebRequest.GetAssetBundle(url, crc), reportProgress);
        }

        /// <summary>
        /// Unity keeps the bundle in its cache under the hash and loads it from there when that
        /// hash is already stored.
        /// </summary>
        public static IEnumerator<AssetBundle> DownloadAssetBundleCached(string bundleName, string url, Hash128 hash, uint crc, Action<float> reportProgress = null)
        {
            return DownloadAssetBundle(bundleName, () => UnityWebRequest.GetAssetBundle(url, hash, crc), reportProgress);
        }

        /// <summary>
        /// The same as the hash overload, with a plain version number as the cache key.
        /// </summary>
        public static IEnumerator<AssetBundle> DownloadAssetBundleCached(string bundleName, string url, uint version, uint crc = 0, Action<float> reportProgress = null)
        {
            return DownloadAssetBundle(bundleName, () => UnityWebRequest.GetAssetBundle(url, version, crc), reportProgress);
        }

        public static IEnumerator<string> DownloadText(string url)
        {
            using (var request = UnityWebRequest.Get(url))
            {
                var operation = request.SendWebRequest();
                while (!operation.isDone)
                {
                    yield return null;
                }

                // The error check comes before the text is read, so an error response body is
                // never returned as if it were the content.
                ThrowOnError(request);
                yield return request.downloadHandler.text;
            }
        }

        private static IEnumerator<AssetBundle> DownloadAssetBundle(string bundleName, Func<UnityWebRequest> createRequest, Action<float> reportProgress)
        {
            // The request is made when the download starts, not when it is asked for.
            using (var request = createRequest())
            {
                var operation = request.SendWebRequest();
                while (!operation.isDone)
                {
                    // Progress is reported every frame, and Report drops negative values.
                    Report(reportProgress, request.downloadProgress);
                    yield return null;
                }

                ThrowOnError(request);
                // GetContent gives null when the data is not a bundle.
                var bundle = DownloadHandlerAssetBundle.GetContent(request);
                if (bundle == null)
                {
                    throw new CorruptAssetBundleException(bundleName);
                }

                // The loop can end without ever reporting 1, so completion is reported here, once
                // the bundle is known to be good.
                Report(reportProgress, 1f);
                yield return bundle;
            }
        }

        private static void ThrowOnError(UnityWebRequest request)
        {
            if (request.isNetworkError || request.isHttpError)
            {
                string message = request.error + " (" + request.url + ")";
                // A timeout is recognised only by the error text, in any case: "Request timeout"
                // gives TimeoutRemoteException with "Request timeout (url)", and a null error
                // gives RemoteException.
                if (request.error != null && request.error.IndexOf("timeout", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    throw new TimeoutRemoteException(message);
                }

                throw new RemoteException(message);
            }
        }

        private static void Report(Action<float> reportProgress, float progress)
        {
            if (reportProgress != null && progress >= 0f)
            {
                reportProgress(progress);
            }
        }
    }
}
