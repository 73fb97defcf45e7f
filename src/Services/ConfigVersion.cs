/*
 * Holds the config version string read from the "config_version" JSON field.
 */
using System;
using Alsanor.Adv5.Core;
using Alsanor.Json.Models;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    public class ConfigVersion
    {
        [JsonProperty("config_version")]
        public string Version;
    }
}
