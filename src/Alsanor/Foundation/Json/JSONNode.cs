using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alsanor.Foundation.Json
{
    /// <summary>
    /// A node of parsed JSON: an object, array, string, number, true/false or null. Reading a key
    /// or index that is not there gives a null node, so lookups can be chained; ToString gives the
    /// node's JSON text.
    /// </summary>
    public class JSONNode
    {
        private readonly JToken _token;

        internal JSONNode(JToken token)
        {
            _token = token ?? JValue.CreateNull();
        }

        public JSONNode this[string key]
        {
            get
            {
                var obj = _token as JObject;
                return new JSONNode(obj == null ? null : obj[key]);
            }
        }

        public bool IsNull
        {
            get { return _token.Type == JTokenType.Null || _token.Type == JTokenType.Undefined; }
        }

        /// <summary>
        /// The keys of an object node; none for any other node.
        /// </summary>
        public IEnumerable<string> Keys
        {
            get
            {
                var obj = _token as JObject;
                return obj == null ? Enumerable.Empty<string>() : obj.Properties().Select(property => property.Name).ToList();
            }
        }

        public bool HasKey(string key)
        {
            var obj = _token as JObject;
            return obj != null && obj.ContainsKey(key);
        }

        /// <summary>
        /// A string node's text; any other node's JSON text; null for a null node.
        /// </summary>
        public string AsString()
        {
            if (IsNull)
            {
                return null;
            }

            return _token.Type == JTokenType.String ? (string) _token : _token.ToString(Formatting.None);
        }

        /// <summary>
        /// A number, or a string holding one, as an int; 0 for anything else.
        /// </summary>
        public int AsInt()
        {
            switch (_token.Type)
            {
                case JTokenType.Integer:
                case JTokenType.Float:
                    return (int) (double) _token;
                case JTokenType.Boolean:
                    return (bool) _token ? 1 : 0;
                case JTokenType.String:
                    double value;
                    return double.TryParse((string) _token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? (int) value : 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The elements of an array node, or the values of an object node; none for any other node.
        /// </summary>
        public IEnumerable<JSONNode> AsCollection()
        {
            var array = _token as JArray;
            if (array != null)
            {
                return array.Select(item => new JSONNode(item)).ToList();
            }

            var obj = _token as JObject;
            if (obj != null)
            {
                return obj.Properties().Select(property => new JSONNode(property.Value)).ToList();
            }

            return Enumerable.Empty<JSONNode>();
        }

        /// <summary>
        /// A string node that holds JSON text gives the node that text parses to (a config may be
        /// sent as JSON inside a string); any other node gives itself.
        /// </summary>
        public JSONNode Unwrap()
        {
            if (_token.Type == JTokenType.String)
            {
                string text = ((string) _token).Trim();
                if (text.StartsWith("{") || text.StartsWith("["))
                {
                    return JSON.Deserialize(text);
                }
            }

            return this;
        }

        public override string ToString()
        {
            return _token.ToString(Formatting.None);
        }
    }
}
