using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// The bundles loaded in memory, by full bundle name. Unity loads a bundle only once, so every
    /// load goes through here.
    /// </summary>
    public static class AssetBundleCache
    {
        private static readonly Dictionary<string, AssetBundle> Bundles = new Dictionary<string, AssetBundle>(StringComparer.OrdinalIgnoreCase);

        public static bool HasBundles()
        {
            return Bundles.Count > 0;
        }

        public static bool TryGet(string bundleName, out AssetBundle bundle)
        {
            if (Bundles.TryGetValue(bundleName, out bundle) && bundle != null)
            {
                return true;
            }

            // A bundle unloaded elsewhere is forgotten.
            Bundles.Remove(bundleName);
            bundle = null;
            return false;
        }

        public static void Add(string bundleName, AssetBundle bundle)
        {
            Bundles[bundleName] = bundle;
        }

        public static void Unload(string bundleName, bool unloadAllLoadedObjects)
        {
            AssetBundle bundle;
            if (Bundles.TryGetValue(bundleName, out bundle))
            {
                Bundles.Remove(bundleName);
                if (bundle != null)
                {
                    bundle.Unload(unloadAllLoadedObjects);
                }
            }
        }

        /// <summary>
        /// Unloads every bundle together with the assets loaded from it.
        /// </summary>
        public static void Clear()
        {
            foreach (var bundleName in Bundles.Keys.ToList())
            {
                Unload(bundleName, true);
            }
        }
    }
}
