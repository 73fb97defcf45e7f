/*
 * Defines Newtonsoft.Json data classes for receipts: App Store fields from Unity's receipt
 * wrapper, Facebook purchase records, and Google Play receipts. For Google Play, a custom
 * converter reads the nested Payload into a signature string and a receipt string.
 */
using Newtonsoft.Json;
using System;

namespace Alsanor.Adv5.Services
{
	public class AppStoreReceipt
	{
		[JsonProperty("TransactionID")]
		public string TransactionId;

		[JsonProperty("Payload")]
		public string ReceiptInBase64;
	}

	public class FacebookReceipt
	{
		[JsonProperty("app_id")]
		public long AppId;

		[JsonProperty("developer_payload")]
		public string DeveloperPayload;

		[JsonProperty("payment_id")]
		public string PaymentId;

		[JsonProperty("product_id")]
		public string ProductId;

		[JsonProperty("purchase_token")]
		public string PurchaseToken;

		[JsonProperty("consumed")]
		public bool Consumed;

		[JsonProperty("signed_request")]
		public string SignedRequest;

		/// <summary>
		/// purchase_time is read as Unix time. If the field is absent, the value stays
		/// DateTime.MinValue.
		/// </summary>
		[JsonConverter(typeof(UnixDateTimeConverter))]
		[JsonProperty("purchase_time")]
		public DateTime PurchaseTime = DateTime.MinValue;
	}

    public class GooglePlayReceipt
    {
		// The keys are defined by Unity

		[JsonProperty("TransactionID")]
		public string Transactionid;

		[JsonProperty("orderId")]
		private string orderIdWithMerchant;
		
		[JsonProperty("Payload")]
		private PayloadData payload;

		/// <summary>
		/// Removes every "GPA." occurrence, so "GPA.1234-5678" becomes "1234-5678". A null order id
		/// stays null.
		/// </summary>
		public string OrderId { get { return orderIdWithMerchant == null ? orderIdWithMerchant : orderIdWithMerchant.Replace("GPA.", string.Empty); } }
		public string ReceiptInBase64 { get { return payload.ReceiptInBase64; } }
		public string Signature { get { return payload.Signature; } }

		[JsonConverter(typeof(PayloadDataConverter))]
		public class PayloadData
		{
			public string ReceiptInBase64;
			public string Signature;
		}

		public class PayloadDataConverter : JsonConverter
		{
			/// <summary>
			/// Because CanWrite is false, Newtonsoft serializes PayloadData with default writing,
			/// and WriteJson is never called.
			/// </summary>
			public override bool CanWrite { get { return false; } }

			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(PayloadData);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				var json = Newtonsoft.Json.Linq.JToken.ReadFrom(reader);
				var result = new PayloadData();

				// The keys are defined by Unity
				result.Signature = json["signature"].ToString(Formatting.None);
				// ToString(Formatting.None) writes the token as compact JSON, so a string value
				// keeps its surrounding quotes.
				result.ReceiptInBase64 = json["json"].ToString(Formatting.None);

				return result;
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotImplementedException("Unnecessary because CanWrite is false. The type will skip the converter.");
			}
		}

		public static string FixJSONFormat(string json)
		{
			// Removes triple backslashes, unescapes \" into ", and drops the quotes around braces,
			// so "x":"{\"b\":1}" becomes "x":{"b":1}.
			return json.Replace("\\\\\\", string.Empty).Replace("\\\"", "\"").Replace("\"{", "{").Replace("}\"", "}");
		}
    }
}
