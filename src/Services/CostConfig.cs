/*
 * Models a price as one amount in one currency. The JSON converter picks the currency from
 * whichever key is present in the object. The + and - operators combine costs of the same
 * currency, and the extensions turn a cost into a DooberResource, either as is or with its sign
 * flipped.
 */
using Alsanor.Adv5.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Alsanor.Adv5.Services
{

    /// <summary>
    /// Reading goes through CostConfigConverter, so the JSON is an object keyed by currency name
    /// rather than by these field names.
    /// </summary>
    [JsonConverter(typeof(CostConfigConverter))]
    public struct CostConfig
    {
        public int Amount;
        public CurrencyType CurrencyType;

        public static CostConfig Empty = new CostConfig { CurrencyType = CurrencyType.None, Amount = 0};

        /// <summary>
        /// The result keeps a's currency: Coins 50 minus Coins 20 gives Coins 30. The message
        /// string is formatted on every call, even when the currencies match.
        /// </summary>
        public static CostConfig operator -(CostConfig a, CostConfig b)
        {
            Assert.That(
                a.CurrencyType == b.CurrencyType, 
                string.Format("Cost configs are not from the same type: {0} != {1}", a, b));

            return new CostConfig
            {
                CurrencyType = a.CurrencyType,
                Amount = a.Amount - b.Amount
            };
        }

        public static CostConfig operator +(CostConfig a, CostConfig b)
        {
            Assert.That(
                a.CurrencyType == b.CurrencyType, 
                string.Format("Cost configs are not from the same type: {0} != {1}", a, b));

            return new CostConfig
            {
                CurrencyType = a.CurrencyType,
                Amount = a.Amount + b.Amount
            };
        }

        public override string ToString()
        {
            return string.Format("type: {0}, amount: {1}",
                                 CurrencyType.ToString(),
                                 Amount);
        }
    }

    public class CostConfigConverter : JsonConverter
    {
        const string DiamondsKey = "diamonds";
        const string CoinsKey = "coins";
        const string CompassesKey = "compasses";

        /// <summary>
        /// With CanWrite false, Json.NET writes CostConfig with its default serialization, so
        /// WriteJson is never reached.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(CostConfig);
        }

        /// <summary>
        /// Keys are checked in priority order: diamonds, then compasses, and coins otherwise. So
        /// {"coins": 5, "diamonds": 2} reads as Diamonds 2. Amounts go through int.Parse on the
        /// token text, so a value such as 2.5 throws a FormatException.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            CostConfig cost = new CostConfig();

            JToken token = JToken.Load(reader);

            if (token[DiamondsKey] != null)
            {
                cost.CurrencyType = CurrencyType.Diamonds;
                cost.Amount = int.Parse(token[DiamondsKey].ToString());
            }
            else if (token[CompassesKey] != null)
            {
                cost.CurrencyType = CurrencyType.Compasses;
                cost.Amount = int.Parse(token[CompassesKey].ToString());
            }
            else
            {
                cost.CurrencyType = CurrencyType.Coins;
                cost.Amount = int.Parse(token[CoinsKey].ToString());
            }

            return cost;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }
    }

    public static class CostConfigExtensions
    {
        public static DooberResource ToDooberResource(this CostConfig costConfig)
        {
            // ToResourceType throws for CurrencyType.None, so Empty cannot be converted.
            ResourceType type = costConfig.CurrencyType.ToResourceType();

            return new DooberResource(){
                Type = type, 
                Amount = costConfig.Amount
            };
        }

        /// <summary>
        /// CostConfig is a struct passed by value, so only the local copy is negated. The caller's
        /// cost keeps its sign, and Coins 30 yields a resource amount of -30.
        /// </summary>
        public static DooberResource ToDooberResourceNegated (this CostConfig costConfig) 
        {
            costConfig.Amount = costConfig.Amount * -1;
            return costConfig.ToDooberResource (); 
        }
    }
}
