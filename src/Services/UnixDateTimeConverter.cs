using System;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Reads and writes a DateTime as whole seconds since 1970-01-01 UTC; a JSON null reads as
    /// DateTime.MinValue.
    /// </summary>
    public class UnixDateTimeConverter : JsonConverter
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return DateTime.MinValue;
            }

            var seconds = Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
            return Epoch.AddSeconds(seconds);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A time without a kind is taken as UTC, as the game's clock gives UTC times.
            var dateTime = (DateTime) value;
            if (dateTime.Kind == DateTimeKind.Local)
            {
                dateTime = dateTime.ToUniversalTime();
            }
            writer.WriteValue((long) Math.Floor((dateTime - Epoch).TotalSeconds));
        }
    }
}
