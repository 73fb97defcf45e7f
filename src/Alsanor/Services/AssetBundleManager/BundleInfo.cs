using System;
using UnityEngine;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// One bundle of a manifest, kept in the fields JsonUtility writes: the base name, the file
    /// hash (32 hex digits), crc, size in bytes, whether it holds scenes, the variant ("" for none)
    /// and the full names of its dependencies.
    /// </summary>
    [Serializable]
    public class BundleInfo : IBundleInfo
    {
        [SerializeField] private string name;
        [SerializeField] private string hash;
        [SerializeField] private uint crc;
        [SerializeField] private long size;
        [SerializeField] private bool streamedSceneAssetBundle;
        [SerializeField] private string variant;
        [SerializeField] private string[] dependencies;

        private BundleInfo()
        {
        }

        public BundleInfo(string name, string hash, uint crc, long size, bool streamedSceneAssetBundle, string variant = null, string[] dependencies = null)
        {
            this.name = name;
            this.hash = hash;
            this.crc = crc;
            this.size = size;
            this.streamedSceneAssetBundle = streamedSceneAssetBundle;
            this.variant = variant ?? string.Empty;
            this.dependencies = dependencies ?? new string[0];
        }

        public string Name
        {
            get { return name; }
        }

        public Hash128 Hash128
        {
            get { return Hash128.Parse(hash); }
        }

        public uint Crc
        {
            get { return crc; }
        }

        public string Variant
        {
            get { return variant ?? string.Empty; }
        }

        public bool HasVariant
        {
            get { return !string.IsNullOrEmpty(variant); }
        }

        public string[] Dependencies
        {
            get { return dependencies ?? new string[0]; }
        }

        public AssetBundleName BundleName
        {
            get { return new AssetBundleName(name, Variant); }
        }

        public override string ToString()
        {
            return BundleName + "_" + hash;
        }
    }
}
