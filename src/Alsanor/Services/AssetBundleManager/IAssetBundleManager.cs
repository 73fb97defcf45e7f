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
        /// <summary>
        /// Whether the manifest holds the bundle.
        /// </summary>
        bool HasAssetBundle(string assetBundleName);

        /// <summary>
        /// Loads the bundle after its dependencies; reportProgress gets the download progress from
        /// 0 to 1.
        /// </summary>
        IEnumerator<AssetBundle> LoadAssetBundle(string assetBundleName, Action<float> reportProgress = null);
    }
}
