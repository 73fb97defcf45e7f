/*
 * Holds a character's id, display name and hex color from JSON. Its extensions derive the asset
 * bundle name from the id and convert the hex string to a Color.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    public class CharacterConfig
    {
        [JsonProperty("id")]
        public string Id;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("color")]
        public string ColorAsHex;
    }

    public static class CharacterConfigExtensions
    {
        public static string AssetBundleName(this CharacterConfig config)
        {
            // The id fills the first placeholder of the character bundle path format.
            return string.Format(AssetBundleConstants.CharacterBundlePathFormat, config.Id);
        }

        public static Color GetColor(this CharacterConfig config) 
        {
            return config.ColorAsHex.ToColor();
        }
    }
}
