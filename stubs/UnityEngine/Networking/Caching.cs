// Stand-in for UnityEngine.Caching and Cache: keeps the asset bundles fetched with a version or hash on disk under Application.persistentDataPath, keyed by URL (without query) and version or hash, so a restarted program takes them from there; each download is logged.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Caching
    {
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
        public static int DownloadCount { get; private set; }

        private static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "UnityCache"); }
        }

        public static bool ClearCache()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }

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
            string file = FileOf(key);
            data = File.Exists(file) ? File.ReadAllBytes(file) : null;
            return data != null;
        }

        internal static void Store(string key, byte[] data)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(FileOf(key), data);
        }

        /// <summary>Counts and logs a bundle fetched from its URL because the cache did not hold it.</summary>
        internal static void Downloading(string url)
        {
            DownloadCount++;
            Debug.Log("[Caching] download " + url);
        }

        // The key hashed to a file name, as a URL may be longer than a file name can be.
        private static string FileOf(string key)
        {
            return Path.Combine(Folder, Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(key))));
        }
    }

    public sealed class Cache
    {
        public long maximumAvailableStorageSpace { get; set; } = long.MaxValue;
    }
}
