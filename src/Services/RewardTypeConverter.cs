/*
 * Reads a RewardType from a JSON string by title-casing it and parsing it into the enum, with
 * Invalid as the fallback value. Writing is not supported: CanWrite is false, so Json.NET uses
 * default serialization when writing.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class RewardTypeConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(RewardType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken jsonToken = JToken.Load(reader);
            // The token is read as a string, so the JSON value must be a string name rather than a
            // number.
            string typeString = jsonToken.Value<string>();
            return EnumUtil.Parse(typeString.ToTitleCase(), RewardType.Invalid);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }
    }
}
