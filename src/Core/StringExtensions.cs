using System.Globalization;

namespace Alsanor.Adv5.Core
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Capitalises each word and lowers the rest, e.g. "energyrefill" gives "Energyrefill".
        /// </summary>
        public static string ToTitleCase(this string value)
        {
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(value.ToLowerInvariant());
        }
    }
}
