namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// Knows the bundles there are and where each is downloaded from.
    /// </summary>
    public interface IAssetBundleResolver
    {
        bool HasBundle(string assetBundleName);

        /// <summary>
        /// Throws AssetBundleNotFoundException for a bundle the manifest does not hold.
        /// </summary>
        IBundleInfo GetBundleInfo(string assetBundleName);

        /// <summary>
        /// The URLs to try in turn.
        /// </summary>
        string[] GetUrlsForAsset(IBundleInfo bundleInfo, bool cached);
    }
}
