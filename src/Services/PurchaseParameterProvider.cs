/*
 * Holds the purchase source screen from Prepare until the next purchase call, adds it under the
 * same key, and clears it on Dispose.
 */
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;
	using Tracking.Parameters;

	public class PurchaseParameterProvider : IPrepareParameterProvider
	{
		string sourceScreen; 

		public PurchaseParameterProvider()
		{
		}

		#region IPrepareParameterProvider

		public void Prepare(Dictionary<string, object> data)
		{
			// The indexer throws if the source key is absent.
			sourceScreen = data[TrackingKeys.Purchase.Source].ToString();
		}

		public void AddParametersTo(Dictionary<string, object> data)
		{
			if (!sourceScreen.IsNullOrEmpty())
			{
				data[TrackingKeys.Purchase.Source] = sourceScreen;
			}
		}

		public void Dispose()
		{
			sourceScreen = null;
		}
		#endregion
	}
}
