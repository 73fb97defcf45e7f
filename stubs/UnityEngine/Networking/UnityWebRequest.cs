// Stand-in for UnityEngine.Networking.UnityWebRequest: GET requests that finish on a later frame (file:// reads files, a relative file:// path lies under Application.DataRoot; http(s):// only to loopback); asset bundle requests with a version or hash go through Caching.
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private string _cacheKey;
        private WebSource _source;
        private UnityWebRequestAsyncOperation _operation;

        private UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        public string url { get; }

        public DownloadHandler downloadHandler { get; }

        public bool isDone { get; private set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public string error { get; private set; }

        public long responseCode { get; private set; }

        public float downloadProgress
        {
            // Progress stays 0 for the whole fetch and jumps to 1 when done, unlike Unity, which
            // reports the fraction of the body received.
            get { return isDone ? 1f : _operation == null ? -1f : 0f; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandlerBuffer());
        }

        /// <summary>Fetches a bundle without the cache.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            // The crc is never read, so a bundle is not checked against it, unlike Unity, which
            // fails the request on a nonzero crc that does not match.
            return new UnityWebRequest(uri, new DownloadHandlerAssetBundle());
        }

        /// <summary>Takes the bundle from the cache when this version of it is there, else fetches and caches it.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
        {
            var request = GetAssetBundle(uri, crc);
            request._cacheKey = Caching.Key(uri, version);
            return request;
        }

        /// <summary>Takes the bundle from the cache when this hash of it is there, else fetches and caches it.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            var request = GetAssetBundle(uri, crc);
            request._cacheKey = Caching.Key(uri, hash);
            return request;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            }

            _operation = new UnityWebRequestAsyncOperation(this);

            byte[] cached;
            if (_cacheKey != null && Caching.TryGet(_cacheKey, out cached))
            {
                EngineLoop.NextFrame(() => Finish(cached, 200, null, false));
                return _operation;
            }

            if (downloadHandler is DownloadHandlerAssetBundle)
            {
                Caching.Downloading(url);
            }

            _source = WebSource.Begin(url, OnFetched);
            return _operation;
        }

        public void Abort()
        {
            if (_source != null)
            {
                _source.Abort();
            }
            else if (_operation != null && !isDone)
            {
                Finish(null, 0, "Request aborted", true);
            }
        }

        public void Dispose()
        {
            Abort();
        }

        private void OnFetched(WebSource source)
        {
            if (source.Error != null)
            {
                Finish(source.Data, source.ResponseCode, source.Error, source.IsNetworkError);
                return;
            }

            if (_cacheKey != null && AssetBundle.FromBytes("", source.Data) != null)
            {
                Caching.Store(_cacheKey, source.Data);
            }

            Finish(source.Data, source.ResponseCode, null, false);
        }

        private void Finish(byte[] data, long code, string failure, bool networkError)
        {
            if (isDone)
            {
                return;
            }

            responseCode = code;
            isNetworkError = networkError;
            error = failure;
            downloadHandler.Receive(data, url, failure == null);
            var bundleHandler = downloadHandler as DownloadHandlerAssetBundle;
            if (failure == null && bundleHandler != null && bundleHandler.assetBundle == null)
            {
                error = "The AssetBundle '" + url + "' could not be loaded because it is not a valid AssetBundle.";
            }

            isDone = true;
            _operation.Finish();
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }

        internal void Finish()
        {
            Complete();
        }
    }
}
