/*
 * Passes only a bundle name; the asset path and content type are null.
 */
namespace Alsanor.Services.AssetBundleManager
{
	public class CorruptAssetBundleException : AssetBundleException {
		public CorruptAssetBundleException(string assetBundle) : base(assetBundle, null, null) { }
	}
}
