using System.Globalization;
using System.Linq;

namespace Alsanor.Adv5.Services
{
    public static class PriceExtensions
    {
        /// <summary>
        /// Writes the price in the format of a culture that uses the currency, e.g. 9.98 and "USD"
        /// give "$9.98"; an unknown currency gives "9.98 XYZ".
        /// </summary>
        public static string GetLocalisedPrice(this decimal price, string isoCurrencyCode)
        {
            var culture = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .FirstOrDefault(candidate => IsCurrencyOf(candidate, isoCurrencyCode));
            if (culture == null)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0:0.00} {1}", price, isoCurrencyCode);
            }
            return price.ToString("C", culture);
        }

        private static bool IsCurrencyOf(CultureInfo culture, string isoCurrencyCode)
        {
            try
            {
                return new RegionInfo(culture.Name).ISOCurrencySymbol == isoCurrencyCode;
            }
            catch (System.ArgumentException)
            {
                return false;
            }
        }
    }
}
