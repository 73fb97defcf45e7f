// Stand-in for Alsanor.Services.ConfigServiceV2 of the SBS client SDK: serves every data/config/<key>.json (under Application.DataRoot) as one JSON object keyed by file name, cached in storage.
// In each config the text "{data}" is replaced by the data folder's path with '/' separators, so the CDN config's "file://{data}/cdn/" points at data/cdn/ on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Alsanor.Services.ConfigService;
using Alsanor.Services.Core.Network;
using Alsanor.Services.Core.Storage;

namespace Alsanor.Services.ConfigServiceV2
{
    public interface ISbsConfigService
    {
        /// <summary>
        /// Fetches the configs; a failure is handed back in the result, not thrown.
        /// </summary>
        IEnumerator<SbsConfigResult> Fetch(int timeout);

        /// <summary>
        /// The last configs fetched (from the cache), or null.
        /// </summary>
        string GetLatestJson();

        void ClearConfigCache();
    }

    public class SbsConfigResult
    {
        public SbsConfigResult(Exception exception)
        {
            this.exception = exception;
        }

        /// <summary>
        /// Why the fetch failed, or null: an exception for a config that can't be read or isn't
        /// valid.
        /// </summary>
        public Exception exception;
    }

    public class SbsConfigService : ISbsConfigService
    {
        /// <summary>
        /// The text in a config replaced by the data folder's path.
        /// </summary>
        public const string DataPlaceholder = "{data}";

        private const string CacheKey = "configs";

        private readonly SbsNetworking networking;
        private readonly string gameID;
        private readonly string playerID;
        private readonly string versionNumber;
        private readonly ISbsStorage storage;
        private readonly ISbsConfigValidation validation;

        public SbsConfigService(SbsNetworking networking, string gameID, string playerID, string versionNumber,
            string publicKey, ISbsStorage storage = null, ISbsConfigValidation validation = null)
        {
            this.networking = networking;
            this.gameID = gameID;
            this.playerID = playerID;
            this.versionNumber = versionNumber;
            this.storage = storage ?? new SbsFileStorage();
            this.validation = validation;
        }

        public IEnumerator<SbsConfigResult> Fetch(int timeout)
        {
            yield return new SbsConfigResult(TryFetch(timeout));
        }

        public string GetLatestJson()
        {
            return storage.Load(CacheKey);
        }

        public void ClearConfigCache()
        {
            storage.Delete(CacheKey);
        }

        private Exception TryFetch(int timeout)
        {
            try
            {
                networking.NoteAnswer();
                var json = ReadConfigs();
                if (validation != null && !validation.IsValid(json))
                {
                    return new Exception("The fetched configs are not valid");
                }

                storage.Save(CacheKey, json);
                Debug.Log(string.Format("[SBS] configs {0} for player {1} served from {2}", versionNumber, playerID, ConfigFolder));
                return null;
            }
            catch (Exception exception)
            {
                return exception;
            }
        }

        private static string ConfigFolder
        {
            get { return Path.Combine(Application.DataRoot, "config"); }
        }

        /// <summary>
        /// Every data/config/&lt;key&gt;.json as {"&lt;key&gt;": content, ...}.
        /// </summary>
        private static string ReadConfigs()
        {
            if (!Directory.Exists(ConfigFolder))
            {
                throw new DirectoryNotFoundException("No config folder: " + ConfigFolder);
            }

            var dataPath = Application.DataRoot.Replace('\\', '/');
            var configs = new JObject();
            foreach (var file in Directory.GetFiles(ConfigFolder, "*.json").OrderBy(file => file, StringComparer.Ordinal))
            {
                var text = File.ReadAllText(file).Replace(DataPlaceholder, dataPath);
                try
                {
                    configs[Path.GetFileNameWithoutExtension(file)] = ParseKeepingText(text);
                }
                catch (JsonException exception)
                {
                    throw new InvalidDataException("Config " + file + " is not valid JSON: " + exception.Message, exception);
                }
            }

            return configs.ToString(Formatting.None);
        }

        /// <summary>
        /// Parses without turning date-like strings into dates, so the text is served as written.
        /// </summary>
        private static JToken ParseKeepingText(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Decimal;
                var token = JToken.ReadFrom(reader);
                if (reader.Read() && reader.TokenType != JsonToken.Comment)
                {
                    throw new JsonReaderException("Text after the end of the JSON value");
                }

                return token;
            }
        }
    }
}
