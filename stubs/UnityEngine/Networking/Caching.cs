// Stand-in for UnityEngine.Caching and Cache: keeps the asset bundles fetched with a version or hash in memory, keyed by URL (without query) and version or hash.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        private static readonly Dictionary<string, byte[]> Bundles = new Dictionary<string, byte[]>();
        private static readonly Cache DefaultCache = new Cache();

        public static bool ready
        {
            get { return true; }
        }

        public static Cache defaultCache
        {
            get { return DefaultCache; }
        }

        /// <summary>How many asset bundles were fetched from their URL rather than from this cache (for tests).</summary>
        public static int DownloadCount { get; internal set; }

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            return Bundles.ContainsKey(Key(url, hash));
        }

        public static bool ClearCache()
        {
            Bundles.Clear();
            return true;
        }

        internal static string Key(string url, Hash128 hash)
        {
            return Networking.WebSource.StripQuery(url) + "#" + hash;
        }

        internal static string Key(string url, uint version)
        {
            return Networking.WebSource.StripQuery(url) + "#v" + version;
        }

        internal static bool TryGet(string key, out byte[] data)
        {
            return Bundles.TryGetValue(key, out data);
        }

        internal static void Store(string key, byte[] data)
        {
            Bundles[key] = data;
        }
    }

    public sealed class Cache
    {
        public long maximumAvailableStorageSpace { get; set; } = long.MaxValue;
    }
}
