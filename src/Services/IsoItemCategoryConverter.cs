/*
 * Turns a JSON category string into an IsoItemCategory and only reads. Because CanWrite is false,
 * Json.NET falls back to its default writing and never calls WriteJson.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alsanor.Adv5.Services
{
    public class IsoItemCategoryConverter : JsonConverter
    {
        public override bool CanWrite { get { return false; } }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(IsoItemCategory)); 
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            // The matching below is case-sensitive, so "Building" does not match "building".
            var categoryValue = jToken.Value<string>();

            switch (categoryValue)
            {
                case "ground":     return IsoItemCategory.Ground;
                case "decoration": return IsoItemCategory.Decoration;
                case "building":   return IsoItemCategory.Building;
                case "landmark":   return IsoItemCategory.Landmark;
                case "obstacle":   return IsoItemCategory.Obstacle;
                case "region":     return IsoItemCategory.Region;
                // Any unlisted string, including a different casing or a JSON null, maps to
                // Decoration instead of failing.
                default:           return IsoItemCategory.Decoration;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }
    }
}
