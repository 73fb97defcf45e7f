/*
 * Builds an exception whose message names the bundle, then the asset path and the content type
 * when they are not null, with the raw values also kept as properties.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// Base of the asset bundle errors: names the bundle and, where known, the asset path and the
    /// content type asked for.
    /// </summary>
    public class AssetBundleException : Exception
    {
        public AssetBundleException(string assetBundle, string assetPath, string contentType)
            : base(Describe(assetBundle, assetPath, contentType))
        {
            // The properties keep the arguments as given, nulls included, even though the message
            // leaves null parts out.
            AssetBundle = assetBundle;
            AssetPath = assetPath;
            ContentType = contentType;
        }

        public string AssetBundle { get; private set; }

        public string AssetPath { get; private set; }

        public string ContentType { get; private set; }

        private static string Describe(string assetBundle, string assetPath, string contentType)
        {
            // The bundle part is always present, even when the bundle name is null. For example,
            // ("ui", null, "Sprite") gives "asset bundle 'ui', content type 'Sprite'".
            var parts = new List<string> { "asset bundle '" + assetBundle + "'" };
            if (assetPath != null)
            {
                parts.Add("asset '" + assetPath + "'");
            }

            if (contentType != null)
            {
                parts.Add("content type '" + contentType + "'");
            }

            return string.Join(", ", parts.ToArray());
        }
    }
}
