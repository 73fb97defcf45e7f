/*
 * Describes the CDN settings read from JSON with Newtonsoft attributes: two host prefixes, plus
 * manifest file names per variant, both top-level and grouped by asset bundle version.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Loading;
using Alsanor.Foundation.Json;
using Alsanor.Json.Models;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    public class CDNConfig
    {
        [JsonProperty("host")]
        public string Host;

        [JsonProperty("host2")]
        public string FallbackHost;

        [JsonProperty("manifests")]
        public Dictionary<string, string> Manifests;

        /// <summary>
        /// Keyed by asset bundle version; ManifestUrls in CDNConfigService reads it with the
        /// client's version.
        /// </summary>
        [JsonProperty("versions")]
        public Dictionary<string, CDNVersion> Versions;

        public class CDNVersion
        {
            [JsonProperty("manifests")]
            public Dictionary<string, string> Manifests;
        }
    }
}
