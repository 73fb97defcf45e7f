/*
 * Shared per-session state read by the tracking providers: a start time set by the tracking
 * service, a count of started rounds and an id for the current round.
 */
using System;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;

	public class TrackingSession
    {
		public DateTime SessionStart;

        public TrackingSession()
        {
            TotalRoundsInSession = 0;
        }

        public SceneState LastStartedScene { get; private set; }

        public int TotalRoundsInSession { get; private set; }

        public string RoundId { get; private set; }

        public void Start(SceneState scene)
        {
            LastStartedScene = scene;
            ++TotalRoundsInSession;
            // Format "N" gives 32 hex digits with no hyphens, and each Start replaces the previous
            // id.
            RoundId = System.Guid.NewGuid().ToString("N");
        }

        public void Finish()
        {

        }
    }
}
