using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// Loads bundles by name, downloading them when the device does not hold them, and assets out
    /// of them. A name the manifest does not hold ends in AssetBundleNotFoundException. Dispose
    /// unloads every bundle.
    /// </summary>
    public interface IAssetBundleManager : IDisposable
    {
        IAssetBundleResolver Resolver { get; }

        /// <summary>
        /// Whether the manifest holds the bundle.
        /// </summary>
        bool HasAssetBundle(string assetBundleName);

        /// <summary>
        /// Whether the bundle is loaded in memory.
        /// </summary>
        bool IsAssetBundleLoaded(string assetBundleName);

        /// <summary>
        /// Whether the bundle is loaded or kept on the device, so loading it downloads nothing.
        /// </summary>
        bool IsAssetBundleCached(string assetBundleName);

        IBundleInfo GetBundleInfo(string assetBundleName);

        /// <summary>
        /// Loads the bundle after its dependencies; reportProgress gets the download progress from
        /// 0 to 1.
        /// </summary>
        IEnumerator<AssetBundle> LoadAssetBundle(string assetBundleName, Action<float> reportProgress = null);

        IEnumerator<T> LoadAssetAsync<T>(string assetBundleName, string assetName, Action<float> reportProgress = null) where T : UnityEngine.Object;

        IEnumerator<T[]> LoadAllAssetsAsync<T>(string assetBundleName, Action<float> reportProgress = null) where T : UnityEngine.Object;

        void UnloadAssetBundle(string assetBundleName, bool unloadAllLoadedObjects);
    }
}
