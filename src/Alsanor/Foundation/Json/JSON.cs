using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alsanor.Foundation.Json
{
    /// <summary>
    /// Reads JSON into nodes or typed objects and writes objects as JSON, through Json.NET with its
    /// default settings.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Throws JsonException for text that is not JSON.
        /// </summary>
        public static JSONNode Deserialize(string json)
        {
            using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return new JSONNode(JToken.ReadFrom(reader));
            }
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Indented output uses indentation times indentChar per level.
        /// </summary>
        public static string Serialize(object value, bool indented = false, int indentation = 2, char indentChar = ' ')
        {
            var serializer = JsonSerializer.CreateDefault();
            var writer = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var jsonWriter = new JsonTextWriter(writer))
            {
                jsonWriter.Formatting = indented ? Formatting.Indented : Formatting.None;
                jsonWriter.Indentation = Math.Max(0, indentation);
                jsonWriter.IndentChar = indentChar;
                serializer.Serialize(jsonWriter, value);
            }

            return writer.ToString();
        }
    }
}
