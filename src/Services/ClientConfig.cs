/*
 * Field-only data class for the client config JSON; its JsonProperty attributes map snake_case
 * keys such as current_client_version and asset_bundle_version onto the public fields.
 */
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    public class ClientConfig
    {
        [JsonProperty("environment")]
        public string Environment;

        [JsonProperty("current_client_version")]
        public string ClientVersion;

        [JsonProperty("facebook_id")]
        public string FacebookID;

        [JsonProperty("build_number")]
        public int BuildNumber;

        [JsonProperty("asset_resolution")]
        public string AssetResolution;

        [JsonProperty("asset_bundle_version")]
        public string AssetBundleVersion;
    }
}
