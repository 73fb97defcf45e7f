/*
 * Indexes character configs by name and by id after Init reads the "characters" list. Lookups with
 * a null, empty or unknown key return a fresh placeholder config instead of failing. Unknown keys
 * are also logged as warnings.
 */
using Alsanor.Adv5.Core;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Newtonsoft.Json;
using NLog;

namespace Alsanor.Adv5.Services
{
    public class CharacterConfigService
    {
        private readonly Log Log = Log.Logger<CharacterConfigService>();

        /// <summary>
        /// Configs enumerates this map, so it yields one entry per distinct name.
        /// </summary>
        Dictionary<string, CharacterConfig> characterNameLookup = new Dictionary<string, CharacterConfig>();

        Dictionary<string, CharacterConfig> characterIdLookup = new Dictionary<string, CharacterConfig>();

        public IEnumerable<CharacterConfig> Configs { get { return characterNameLookup.Values; } }

        public void Init(JSONNode json)
        {
            var specificJson = json.Unwrap();
            var configList = JsonConvert.DeserializeObject<List<CharacterConfig>>(specificJson["characters"].ToString());

            foreach (var config in configList)
            {
                // Dictionary.Add throws on a repeated name or id, which stops Init partway and
                // leaves the earlier entries in place. Running Init twice with the same data
                // therefore throws as well.
                characterNameLookup.Add(config.Name, config);
                characterIdLookup.Add(config.Id, config);
            }
        }

        public CharacterConfig GetConfigByName(string speakerName)
        {
            // Null or empty names go straight to the placeholder, without a lookup or a warning.
            if (string.IsNullOrEmpty(speakerName)) {
                return FallbackConfig();
            }

            CharacterConfig speaker;
            if (!characterNameLookup.TryGetValue(speakerName, out speaker))
            {
                Log.Warn("Could not find a character config with name: {0}", speakerName);
                return FallbackConfig();
            }

            return speaker;
        }

        public CharacterConfig GetConfigById(string speakerId)
        {
            if (string.IsNullOrEmpty(speakerId)) {
                return FallbackConfig();
            }

            CharacterConfig speaker;
            if (!characterIdLookup.TryGetValue(speakerId, out speaker))
            {
                Log.Warn("Could not find a character config with Id: {0}", speakerId);
                return FallbackConfig();
            }

            return speaker;
        }

        /// <summary>
        /// Never returns null for a missing name: an unknown name yields the placeholder id.
        /// </summary>
        public string GetCharacterId(string characterName)
        {
            var config = GetConfigByName(characterName);
            return config.Id;
        }

        /// <summary>
        /// Creates a new instance on each call, so a caller that changes it affects no other
        /// caller.
        /// </summary>
        public static CharacterConfig FallbackConfig()
        {
            return new CharacterConfig
            {
                Id = "temp_char",
                Name = "MissingConfig",
                ColorAsHex = "#ff00e1"
            };
        }
    }
}
