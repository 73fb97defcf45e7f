using System;
using System.Collections.Generic;

namespace Alsanor.Json.Models
{
    /// <summary>
    /// Parses enum names read from JSON, without regard to case, from a table built once per enum
    /// type.
    /// </summary>
    public static class EnumCache<T> where T : struct, Enum
    {
        private static readonly Dictionary<string, T> Values = Build();

        /// <summary>
        /// The value of that name, or defaultValue for null or an unknown name.
        /// </summary>
        public static T TryParse(string name, T defaultValue)
        {
            T value;
            return name != null && Values.TryGetValue(name.Trim(), out value) ? value : defaultValue;
        }

        private static Dictionary<string, T> Build()
        {
            var values = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                values[value.ToString()] = value;
            }

            return values;
        }
    }
}
