/*
 * Keeps the pay-funnel source read in Prepare until the next tracked call, copies it into that
 * call's data, and clears it on Dispose.
 */
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;
	using Tracking.Parameters;

	public class PayFunnelParameterProvider : IPrepareParameterProvider
	{
		string source;

		public PayFunnelParameterProvider()
		{
		}

		#region IPrepareParameterProvider

		public void Prepare(Dictionary<string, object> data)
		{
			// The key must be present, since the Dictionary indexer throws when it is missing.
			source = data[TrackingKeys.PayFunnel.Source].ToString();
		}

		public void AddParametersTo(Dictionary<string, object> data)
		{
			if (!source.IsNullOrEmpty())
			{
				data[TrackingKeys.PayFunnel.Source] = source;
			}
		}

		public void Dispose()
		{
			source = null;
		}
		#endregion
	}
}
