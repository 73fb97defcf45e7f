/*
 * Passes the bundle name, asset path and content type to the base exception unchanged.
 */
namespace Alsanor.Services.AssetBundleManager
{
	public class AssetInvalidContentException : AssetBundleException {
		public AssetInvalidContentException (string assetBundle, string assetPath, string contentType) : base(assetBundle, assetPath, contentType) { }
	}
}
