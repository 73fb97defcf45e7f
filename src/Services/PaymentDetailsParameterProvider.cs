/*
 * Carries the shop source screen from Prepare into the next tracked payment-details call and
 * clears it on Dispose.
 */
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;
	using Tracking.Parameters;

	public class PaymentDetailsParameterProvider : IPrepareParameterProvider
	{
		string sourceScreen;

		public PaymentDetailsParameterProvider()
		{
		}

		#region IPrepareParameterProvider

		public void Prepare(Dictionary<string, object> data)
		{
			// The key must be present in data; the value is written back under the same key, and
			// AddParametersTo skips it when empty.
			sourceScreen = data[TrackingKeys.PaymentDetails.ShopSource].ToString();
		}

		public void AddParametersTo(Dictionary<string, object> data)
		{
			if (!sourceScreen.IsNullOrEmpty())
			{
				data[TrackingKeys.PaymentDetails.ShopSource] = sourceScreen;
			}
		}

		public void Dispose()
		{
			sourceScreen = null;
		}
		#endregion
	}
}
