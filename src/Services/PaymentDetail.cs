/*
 * One purchase record, stored as a product id and a purchase time.
 */
using System;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
	public class PaymentDetail
	{
		[JsonProperty("id")]
		public string ProductId;

		[JsonConverter(typeof(UnixDateTimeConverter))]
		[JsonProperty("time")]
		public DateTime PurchaseDate = DateTime.MinValue;
	}
}
