// Stand-in for UnityEngine.WWW: a GET that finishes on a later frame, through the same backend as UnityWebRequest; LoadFromCacheOrDownload goes through Caching.
using System;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string _cacheKey;
        private byte[] _data;
        private AssetBundle _assetBundle;
        private bool _bundleRead;
        private WebSource _source;

        public WWW(string url) : this(url, null, false)
        {
        }

        private WWW(string url, string cacheKey, bool isBundle)
        {
            this.url = url;
            _cacheKey = cacheKey;
            byte[] cached;
            if (cacheKey != null && Caching.TryGet(cacheKey, out cached))
            {
                EngineLoop.NextFrame(() => Finish(cached, null));
                return;
            }

            if (isBundle)
            {
                Caching.Downloading(url);
            }

            _source = WebSource.Begin(url, OnFetched);
        }

        public string url { get; }

        public bool isDone { get; private set; }

        public string error { get; private set; }

        public float progress
        {
            // Progress is 0 until the fetch ends, unlike Unity, which reports how much has
            // arrived.
            get { return isDone ? 1f : 0f; }
        }

        public string text
        {
            get { return _data == null ? "" : Encoding.UTF8.GetString(_data); }
        }

        /// <summary>The bundle the fetched bytes hold, or null when they hold none.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!_bundleRead && isDone && _data != null)
                {
                    _bundleRead = true;
                    _assetBundle = AssetBundle.FromBytes(AssetBundle.NameFromUrl(url), _data);
                }

                return _assetBundle;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            // The crc is ignored here; Unity checks the bundle against a nonzero crc.
            return new WWW(url, Caching.Key(url, (uint) version), true);
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
        {
            return new WWW(url, Caching.Key(url, hash), true);
        }

        public void Dispose()
        {
            if (_source != null)
            {
                _source.Abort();
            }
        }

        private void OnFetched(WebSource source)
        {
            if (source.Error == null && _cacheKey != null && AssetBundle.FromBytes("", source.Data) != null)
            {
                Caching.Store(_cacheKey, source.Data);
            }

            Finish(source.Data, source.Error);
        }

        private void Finish(byte[] data, string failure)
        {
            if (isDone)
            {
                return;
            }

            _data = data;
            error = failure;
            isDone = true;
        }
    }
}
