using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// The backend a build talks to, named by "environment" in the bundled client config
    /// (Resources/config/client); CI is the test build, which also unlocks the debug features.
    /// </summary>
    public class AppEnvironment
    {
        private const string ClientConfigPath = "config/client";

        public static readonly AppEnvironment Production = new AppEnvironment(
            "production", "adv5", "adv5-public-key", "http://127.0.0.1:8080/tracking", "http://127.0.0.1:8080/update");

        public static readonly AppEnvironment CI = new AppEnvironment(
            "ci", "adv5-ci", "adv5-ci-public-key", "http://127.0.0.1:8080/tracking", "http://127.0.0.1:8080/update");

        private static AppEnvironment current;

        private AppEnvironment(string environmentId, string sbsGameId, string sbsPublicKey, string trackingUrl, string updateUrl)
        {
            EnvironmentID = environmentId;
            SBSGameId = sbsGameId;
            SBSPublicKey = sbsPublicKey;
            TrackingURL = trackingUrl;
            UpdateUrl = updateUrl;
        }

        public string EnvironmentID { get; private set; }

        public string SBSGameId { get; private set; }

        public string SBSPublicKey { get; private set; }

        public string TrackingURL { get; private set; }

        /// <summary>
        /// The store page the update popup opens.
        /// </summary>
        public string UpdateUrl { get; private set; }

        /// <summary>
        /// Read once from the client config; a build without an environment entry is a production
        /// build.
        /// </summary>
        public static AppEnvironment GetCurrent()
        {
            if (current == null)
            {
                var clientConfig = Resources.Load(ClientConfigPath) as TextAsset;
                var environment = clientConfig != null ? (string) JObject.Parse(clientConfig.text)["environment"] : null;
                current = environment == CI.EnvironmentID ? CI : Production;
            }

            return current;
        }

        public override string ToString()
        {
            return EnvironmentID;
        }
    }
}
