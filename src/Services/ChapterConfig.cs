/*
 * Holds one chapter's number and its release time, read from JSON as a Unix timestamp.
 */
using System;
using Alsanor.Adv5.Core;
using Alsanor.Json.Models;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    public class ChapterConfig
    {
        [JsonProperty("id")]
        public int ChapterNumber;

        [JsonConverter(typeof(UnixDateTimeConverter))]
        [JsonProperty("release")]
        public DateTime ReleaseDate = DateTime.MaxValue;
    }
}
