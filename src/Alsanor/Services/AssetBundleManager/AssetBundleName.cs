using System;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// A bundle name split into its base name and variant, e.g. "chapters/001/dialogue.hd" has the
    /// base name "chapters/001/dialogue" and the variant "hd". The variant is what follows the last
    /// dot of the last path part. Names compare without regard to case, as Unity's bundle names
    /// do.
    /// </summary>
    public sealed class AssetBundleName : IEquatable<AssetBundleName>
    {
        public AssetBundleName(string fullName)
        {
            if (fullName == null)
            {
                throw new ArgumentNullException("fullName");
            }

            int slash = fullName.LastIndexOf('/');
            int dot = fullName.LastIndexOf('.');
            if (dot > slash + 1 && dot < fullName.Length - 1)
            {
                BaseName = fullName.Substring(0, dot);
                Variant = fullName.Substring(dot + 1);
            }
            else
            {
                BaseName = fullName;
                Variant = string.Empty;
            }
        }

        public AssetBundleName(string baseName, string variant)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException("baseName");
            }

            BaseName = baseName;
            Variant = variant ?? string.Empty;
        }

        public string BaseName { get; private set; }

        public string Variant { get; private set; }

        public bool HasVariant
        {
            get { return Variant.Length > 0; }
        }

        public string FullName
        {
            get { return HasVariant ? BaseName + "." + Variant : BaseName; }
        }

        public bool Equals(AssetBundleName other)
        {
            return other != null
                   && string.Equals(BaseName, other.BaseName, StringComparison.OrdinalIgnoreCase)
                   && string.Equals(Variant, other.Variant, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AssetBundleName);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(BaseName) * 31
                   + StringComparer.OrdinalIgnoreCase.GetHashCode(Variant);
        }

        public override string ToString()
        {
            return FullName;
        }
    }
}
