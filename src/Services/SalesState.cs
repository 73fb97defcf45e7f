/*
 * Holds the stored sales and the welcome-offer flag, and gives access to the sales through a
 * GameStateList wrapper. After Json.NET loads the object, the wrapper is built again over the
 * loaded list field.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class SalesState
    {
        [JsonProperty("wlcm")]
        public bool IsWelcomeOfferComplete;

        [JsonProperty("sales")]
        private List<SaleState> activeSales = new List<SaleState>();


        [JsonIgnore]
        public GameStateList<SaleState> ActiveSales { get; private set; }

        public SalesState()
        {
            ActiveSales = new GameStateList<SaleState>(activeSales);
        }

        public SalesState(List<SaleState> sales)
        {
            ActiveSales = new GameStateList<SaleState>(sales);
        }

        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            ActiveSales = new GameStateList<SaleState>(activeSales);
        }
    }
}
