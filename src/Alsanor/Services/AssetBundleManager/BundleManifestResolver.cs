using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// Resolves bundle names against a manifest. A name without a variant finds the bundle of that
    /// name without one, else the bundle of the first active variant the manifest holds; a name with
    /// a variant finds that bundle, else the whole name taken as a base name (without a variant,
    /// then with the active variants). Subclasses say where the files are.
    /// </summary>
    public abstract class BundleManifestResolver : IAssetBundleResolver
    {
        protected readonly Dictionary<AssetBundleName, IBundleInfo> _bundles = new Dictionary<AssetBundleName, IBundleInfo>();
        private readonly List<string> _activeVariants;

        protected BundleManifestResolver(BundleManifest manifest, IEnumerable<string> activeVariants)
        {
            _activeVariants = activeVariants == null ? new List<string>() : activeVariants.Where(v => !string.IsNullOrEmpty(v)).ToList();
            foreach (var bundle in manifest.Bundles)
            {
                // A later entry of the same name replaces an earlier one.
                _bundles[bundle.BundleName] = bundle;
            }
        }

        public bool HasBundle(string assetBundleName)
        {
            IBundleInfo bundleInfo;
            return TryResolve(assetBundleName, out bundleInfo);
        }

        public IBundleInfo GetBundleInfo(string assetBundleName)
        {
            IBundleInfo bundleInfo;
            if (!TryResolve(assetBundleName, out bundleInfo))
            {
                throw new AssetBundleNotFoundException(assetBundleName);
            }

            return bundleInfo;
        }

        public abstract string GetUrlForAsset(IBundleInfo bundleInfo, bool cached);

        public abstract string[] GetUrlsForAsset(IBundleInfo bundleInfo, bool cached);

        private bool TryResolve(string assetBundleName, out IBundleInfo bundleInfo)
        {
            bundleInfo = null;
            if (string.IsNullOrEmpty(assetBundleName))
            {
                return false;
            }

            var name = new AssetBundleName(assetBundleName);
            if (_bundles.TryGetValue(name, out bundleInfo))
            {
                return true;
            }

            if (name.HasVariant)
            {
                // "a.b" may also be a base name with a dot in it.
                return _bundles.TryGetValue(new AssetBundleName(assetBundleName, null), out bundleInfo)
                       || TryActiveVariants(assetBundleName, out bundleInfo);
            }

            return TryActiveVariants(name.BaseName, out bundleInfo);
        }

        private bool TryActiveVariants(string baseName, out IBundleInfo bundleInfo)
        {
            foreach (var variant in _activeVariants)
            {
                if (_bundles.TryGetValue(new AssetBundleName(baseName, variant), out bundleInfo))
                {
                    return true;
                }
            }

            bundleInfo = null;
            return false;
        }
    }
}
