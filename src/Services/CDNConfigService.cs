/*
 * Builds asset bundle and manifest URLs from the CDN config, the injected client config's asset
 * bundle version and a platform name. Init must run before any URL method, because each one reads
 * Config. Manifest URLs are the base URLs with the variant's manifest file name appended.
 */
using Alsanor.Adv5.Core;
using Alsanor.Foundation.Json;
using Newtonsoft.Json;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Services
{
    public class CDNConfigService
    {
        [Inject]
        public ClientConfigService ClientConfigService { private get; set; }

        public CDNConfig Config { get; private set; }

        public void Init(JSONNode json) {
            Config = JsonConvert.DeserializeObject<CDNConfig>(json.ToString());
        }

        public string[] BaseUrls() {
            return BaseUrls(Platform.GetPlatformName());
        }

        public string[] BaseUrls(string platform) 
        {
            // Host and version are joined with no separator, so any slash between them must
            // already end Host. For example, Host "h/", version "7" and platform "ios" give
            // "h/7/ios".
            var url1 = string.Format("{0}{1}/{2}", Config.Host, ClientConfigService.AssetBundleVersion, platform);
            // Without a fallback host, both entries hold the same URL, so callers always get
            // exactly two URLs.
            var url2 = url1;
            if (!Config.FallbackHost.IsNullOrEmpty())
            {
                url2 = string.Format("{0}{1}/{2}", Config.FallbackHost, ClientConfigService.AssetBundleVersion, platform);
            }

            return new[] { url1, url2 };
        }

        public string[] ManifestUrls(string variant) {
            return ManifestUrls(Platform.GetPlatformName(), variant);
        }

        public string[] ManifestUrls(string platform, string variant)
        {
            // The dictionary indexers throw KeyNotFoundException if the client's version or the
            // variant has no entry.
            var version = Config.Versions[ClientConfigService.AssetBundleVersion];
            var manifest = version.Manifests[variant];
            var baseUrls = BaseUrls(platform);
            var urls = new string[baseUrls.Length];
            for (var i = 0; i < baseUrls.Length; i++) {
                urls[i] = string.Format("{0}/{1}", baseUrls[i], manifest);
            }

            return urls;
        }
    }
}
