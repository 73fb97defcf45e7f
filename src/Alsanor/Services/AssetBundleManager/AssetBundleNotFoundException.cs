/*
 * Signals a missing bundle, passing no asset path or content type.
 */
namespace Alsanor.Services.AssetBundleManager
{
	public class AssetBundleNotFoundException : AssetBundleException {
		public AssetBundleNotFoundException(string assetBundle) : base(assetBundle, null, null) { }
	}
}
