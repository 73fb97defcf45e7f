/*
 * Passes the bundle name and asset path to the base, with content type left null.
 */
namespace Alsanor.Services.AssetBundleManager
{
	public class AssetBundleNotLoadedException : AssetBundleException {
		public AssetBundleNotLoadedException(string assetBundle, string assetPath) : base(assetBundle, assetPath, null) { }
	}
}
