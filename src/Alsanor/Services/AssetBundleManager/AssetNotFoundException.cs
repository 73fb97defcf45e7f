/*
 * Passes the bundle name and asset path to the base, with no content type.
 */
namespace Alsanor.Services.AssetBundleManager
{
	public class AssetNotFoundException : AssetBundleException {
		public AssetNotFoundException(string assetBundle, string assetPath) : base(assetBundle, assetPath, null) { }
	}
}
