/*
 * Supplies session-end parameters: session length in whole seconds, the number of rounds played,
 * and a start level captured in Prepare. Dispose is empty, so the captured start scene survives
 * across several end calls.
 */
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;
	using Tracking.Parameters;

	public class SessionEndParameterProvider : IPrepareParameterProvider
	{
		// Current Scene at startup
		SceneConfig SceneOnGameStart;

		public SessionEndParameterProvider()
		{
		
		}

		[Inject]
		public IScheduler Scheduler { private get; set; }

		[Inject]
		public TrackingSession TrackingSession { private get; set; }

		[Inject]
		public SceneConfigService SceneConfigService { private get; set; }

		[Inject]
		public FlowerStateService FlowerStateService { private get; set; }

		#region IPrepareParameterProvider

		public void Prepare(Dictionary<string, object> data)
		{
			// Called from GameStateInitialized; data is ignored, so null is accepted.
			SceneOnGameStart = SceneConfigService.GetLastConfigInFlowersRange(0, FlowerStateService.MaxFlowers);
		}

		public void AddParametersTo(Dictionary<string, object> data)
		{
			// The cast truncates, so a session of 90.8 seconds is sent as 90.
			data[TrackingKeys.Duration] = (int)Scheduler.UtcNow.Subtract(TrackingSession.SessionStart).TotalSeconds;
			data[TrackingKeys.Rounds] = TrackingSession.TotalRoundsInSession;
			// Sent as 0 when Prepare found no scene config.
			data[TrackingKeys.StartLvl] = SceneOnGameStart == null ? 0 : SceneOnGameStart.ToTrackingIndex();
		}

		public void Dispose()
		{
		}
		#endregion
	}
}
