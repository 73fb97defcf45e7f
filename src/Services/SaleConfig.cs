using System;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// A sale of one store product. It can be started between StartTime and EndTime by players
    /// with at least RequiredStars; with a Duration in hours each player's sale then lasts that
    /// long, otherwise it ends at EndTime.
    /// </summary>
    public class SaleConfig
    {
        [JsonProperty("id")]
        public string Id;

        [JsonProperty("prod_id")]
        public string ProductId;

        [JsonConverter(typeof(UnixDateTimeConverter))]
        [JsonProperty("start")]
        public DateTime StartTime = DateTime.MinValue;

        [JsonConverter(typeof(UnixDateTimeConverter))]
        [JsonProperty("end")]
        public DateTime EndTime = DateTime.MaxValue;

        [JsonProperty("duration")]
        public int Duration;

        [JsonProperty("stars")]
        public int RequiredStars;

        /// <summary>
        /// Percent off the original price: 60 means the product costs 40% of it.
        /// </summary>
        [JsonProperty("discount")]
        public int Discount;

        /// <summary>
        /// The store's product for ProductId; null until the store has answered and
        /// SaleConfigService.AttachStoreProducts ran.
        /// </summary>
        [JsonIgnore]
        public StoreProduct Product;

        public bool IsRunning(DateTime now)
        {
            return StartTime <= now && now < EndTime;
        }

        public DateTime GetEndTime(DateTime now)
        {
            if (Duration > 0)
            {
                var personalEnd = now.AddHours(Duration);
                return personalEnd < EndTime ? personalEnd : EndTime;
            }
            return EndTime;
        }

        /// <summary>
        /// The price without the discount, worked back from the product's price: 4.99 at 50% off
        /// gives 9.98.
        /// </summary>
        public decimal GetOriginalPrice()
        {
            var price = Product.LocalizedPrice();
            if (Discount <= 0 || Discount >= 100)
            {
                return price;
            }
            return Math.Round(price * 100m / (100 - Discount), 2);
        }
    }
}
