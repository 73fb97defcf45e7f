/*
 * Holds a scene name that only the constructor sets.
 */
namespace Alsanor.Services.AssetBundleManager
{
	public class BundledScene
	{
		public string Name { get; private set; }

		public BundledScene(string name) {
			Name = name;
		}		
	}
}
