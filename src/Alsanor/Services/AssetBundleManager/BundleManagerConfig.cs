using System;
using Newtonsoft.Json;

namespace Alsanor.Services.AssetBundleManager
{
    /// <summary>
    /// The manager's settings, read from Resources/AssetBundleManager/Config.json: the base URLs
    /// cached and uncached downloads go to (each followed by the platform folder), the manifest's
    /// file name in that folder, and the variants to prefer, best first.
    /// </summary>
    public class BundleManagerConfig
    {
        [JsonProperty("cdn_url")]
        public string CdnUrl;

        [JsonProperty("origin_url")]
        public string OriginUrl;

        [JsonProperty("manifest")]
        public string ManifestName;

        [JsonProperty("variants")]
        public string[] Variants = new string[0];

        /// <summary>
        /// Throws for text that is not a config or that names no CDN.
        /// </summary>
        public static BundleManagerConfig Parse(string json)
        {
            var config = JsonConvert.DeserializeObject<BundleManagerConfig>(json);
            if (config == null || string.IsNullOrEmpty(config.CdnUrl))
            {
                throw new FormatException("Bundle Manager Config names no cdn_url");
            }

            if (string.IsNullOrEmpty(config.OriginUrl))
            {
                config.OriginUrl = config.CdnUrl;
            }

            return config;
        }
    }
}
