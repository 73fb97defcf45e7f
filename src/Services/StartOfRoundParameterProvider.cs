/*
 * Adds the round's source screen, read in Prepare, together with the current round id and an
 * energy-discount flag to start-of-round calls.
 */
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;
	using Tracking.Parameters;

	public class StartOfRoundParameterProvider : IPrepareParameterProvider
	{
		string SourceScreen;

		public StartOfRoundParameterProvider()
		{
		}

		[Inject]
		public TrackingSession TrackingSession { private get; set; }

		[Inject]
		public EnergyStateService EnergyStateService { private get; set; }

		public void Prepare(Dictionary<string, object> data)
		{
			// The key must be present in data, or the indexer throws.
			SourceScreen = data[TrackingKeys.LSource].ToString();
		}

		public void AddParametersTo(Dictionary<string, object> data)
		{
			if (!SourceScreen.IsNullOrEmpty())
			{
				data[TrackingKeys.LSource] = SourceScreen;
			}

			// The round id comes from TrackingSession.Start and is null before the first round
			// starts.
			data[TrackingKeys.RoundId] = TrackingSession.RoundId;
			// Sent as 1 when scenes are discounted and 0 otherwise.
			data[TrackingKeys.EDiscount] = EnergyStateService.AreScenesDiscounted() ? 1 : 0;
		}

		public void Dispose()
		{
			SourceScreen = null;
		}
	}
}
