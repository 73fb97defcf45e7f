/*
 * Bookkeeping saved next to the user state: a migration number, an id stored as mid, creation and
 * modification times as Unix timestamps, and a list of platform names. DateTime.MinValue stands
 * for a time not yet set.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
    [Serializable]
    public class MetaState
    {
        [JsonProperty("migration")]
        public int MigrationVersion = 0;

        [JsonProperty("mid")]
        public string AlsanorDeviceId;

        [JsonConverter(typeof(UnixDateTimeConverter))]
        [JsonProperty("modified")]
        public DateTime LastModified = DateTime.MinValue;

        [JsonConverter(typeof(UnixDateTimeConverter))]
        [JsonProperty("created")]
        public DateTime UserCreated = DateTime.MinValue;

        [JsonProperty("platforms")]
        public List<string> Platforms = new List<string>();
    }
}
