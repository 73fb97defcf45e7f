/*
 * Stores the config version parsed by Init and hands it back on request. CurrentConfigVersion
 * throws a null reference exception if called before Init.
 */
using System;
using Alsanor.Adv5.Core;
using Newtonsoft.Json;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    public class ConfigVersionService
    {

        private ConfigVersion config;

        public void Init(JSONNode json)
        {
            config = JsonConvert.DeserializeObject<ConfigVersion>(json.ToString());
        } 

        public string CurrentConfigVersion()
        {
            return config.Version;
        }
    }
}
