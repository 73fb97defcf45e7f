using UnityEngine;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// What the manifest tells of one bundle. Name is the base name, without the variant.
    /// </summary>
    public interface IBundleInfo
    {
        string Name { get; }

        Hash128 Hash128 { get; }

        uint Crc { get; }

        /// <summary>
        /// Full names of the bundles this one needs loaded first.
        /// </summary>
        string[] Dependencies { get; }
    }
}
