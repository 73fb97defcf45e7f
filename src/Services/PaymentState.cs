/*
 * Holds payment history: Json.NET fills the private history list, and after deserialization
 * History wraps that list; a new instance's History wraps its own empty list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
	public class PaymentState
	{
		[JsonProperty("history")]
		private readonly List<PaymentDetail> history = new List<PaymentDetail>();

		[JsonIgnore]
		public GameStateList<PaymentDetail> History { get; private set; }


		public PaymentState()
		{
			History = new GameStateList<PaymentDetail>(new List<PaymentDetail>());
		}

		[OnDeserialized]
		internal void OnDeserializedMethod(StreamingContext context)
		{
			History = new GameStateList<PaymentDetail>(history);
		}
	}
}
