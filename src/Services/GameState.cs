/*
 * Root of the saved data: the user's game state under user and bookkeeping under meta, each
 * created empty by default.
 */
using Newtonsoft.Json;
using System;

namespace Alsanor.Adv5.Services
{
    [Serializable]
    public class GameState {

        [JsonProperty("user")]
        public UserState UserState = new UserState();

        [JsonProperty("meta")]
        public MetaState MetaState = new MetaState();
    }
}
