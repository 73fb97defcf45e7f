using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// The list of bundles the CDN serves, read from JSON: {"bundles": [BundleInfo, ...]}.
    /// </summary>
    [Serializable]
    public class BundleManifest
    {
        [SerializeField] private List<BundleInfo> bundles;

        private BundleManifest()
        {
        }

        public IList<BundleInfo> Bundles
        {
            get { return bundles ?? (bundles = new List<BundleInfo>()); }
        }

        /// <summary>
        /// Throws ArgumentException for text that is not a manifest.
        /// </summary>
        public static BundleManifest Parse(string json)
        {
            var manifest = JsonUtility.FromJson<BundleManifest>(json);
            if (manifest == null)
            {
                throw new ArgumentException("Empty bundle manifest");
            }

            return manifest;
        }
    }
}
