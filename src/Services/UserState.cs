/*
 * Gathers every part of the user's saved state under its JSON key. Scenes and materials are saved
 * as a list and an id-to-amount map but used through GameStateDictionary properties. The
 * constructor and OnDeserializedMethod build those dictionaries from the saved collections, and
 * OnSerializingMethod writes them back before each serialisation.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Alsanor.Adv5.Services {
    [Serializable]
    public class UserState {
        /// <summary>
        /// Backing data for SceneState; it matches the dictionary only right after load or during
        /// serialisation.
        /// </summary>
        [JsonProperty("scenes")]
        private List<SceneState> SceneStateList = new List<SceneState>();
        [JsonProperty("materials")]
        private Dictionary<string, int> MaterialStateLookup = new Dictionary<string, int>();
        [JsonProperty("currency")]
        public CurrencyState CurrencyState = new CurrencyState();
        [JsonProperty("energy")]
        public EnergyState EnergyState = new EnergyState();
        [JsonProperty("flowers")]
        public FlowerState FlowerState = new FlowerState();
        [JsonProperty("reward_boxes")]
        public StarBoxState StarBoxState = new StarBoxState();
        [JsonProperty("iso_items")]
        public List<IsoItemState> IsoItemState = new List<IsoItemState>();
        [JsonProperty("seasonal")]
        public SeasonalState SeasonalState = new SeasonalState();
        [JsonProperty("inventory")]
        public List<IsoItemState> Inventory = new List<IsoItemState>();
        [JsonProperty("cache")]
        public CacheState Cache = new CacheState();
        [JsonProperty("tutorial")]
        public TutorialState Tutorial = new TutorialState();
        [JsonProperty("payment")]
        public PaymentState Payment = new PaymentState();
        [JsonProperty("settings")]
        public SettingsState Settings = new SettingsState();
        [JsonProperty("sales")]
        public SalesState SalesState = new SalesState();
        /// <summary>
        /// Starts null, unlike the other parts, so code reading it has to allow for a missing time
        /// travel state.
        /// </summary>
        [JsonProperty("timetravel"), DefaultValue(null)]
        public TimeTravelState TimeTravelState = null;
        [JsonProperty("photobook")]
        public PhotobookState PhotobookState = new PhotobookState();
        [JsonProperty("update")]
        public ClientUpdateState ClientUpdateState = new ClientUpdateState();
        [JsonProperty("social")]
        public SocialState SocialState = new SocialState();

        [JsonIgnore]
        public GameStateDictionary<string, SceneState> SceneState { get; private set; }
        [JsonIgnore]
        public GameStateDictionary<string, MaterialState> MaterialState { get; private set; }

        [OnSerializing]
        internal void OnSerializingMethod(StreamingContext context) {
            SceneStateList = this.SceneState.Values.ToList();
            // Materials with an amount of 0 or less are dropped, so a map a: 3, b: 0 is saved as
            // a: 3 and a material at 0 is absent after a reload.
            MaterialStateLookup = this.MaterialState.Values.Where(value => value.Amount > 0).ToDictionary(value => value.Id, value => value.Amount);
        }

        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context) {
            // Json.NET fills the private collections after the constructor ran, so the
            // dictionaries are rebuilt here from the loaded data.
            InitializeGameStateDictionaries();
        }

        /// <summary>
        /// Building the dictionaries here gives a new user, which is never deserialised, empty ones
        /// to work with.
        /// </summary>
        public UserState() {
            InitializeGameStateDictionaries();
        }

        private void InitializeGameStateDictionaries() {
            // Keys are scene ids; two saved scenes with the same id make ToDictionary throw
            // ArgumentException.
            this.SceneState = new GameStateDictionary<string, SceneState>(
                SceneStateList.ToDictionary(scene => scene.Id, scene => scene)
            );

            this.MaterialState = new GameStateDictionary<string, MaterialState>(
                MaterialStateLookup
                    .Select(pair => new MaterialState
                        {
                            Id = pair.Key,
                            Amount = pair.Value
                        }
                    )
                    .ToDictionary(material => material.Id, material => material)
            );
        }
    }
}
