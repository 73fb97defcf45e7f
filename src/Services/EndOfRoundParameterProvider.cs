/*
 * Passes the screen a round was entered from into end-of-round tracking data, together with the
 * session's round id. Prepare must run before AddParametersTo, and Dispose clears the stored
 * source.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Tracking.Parameters;

namespace Alsanor.Adv5.Services
{
    public class EndOfRoundParameterProvider : IPrepareParameterProvider
    {
        [Inject]
        public TrackingSession TrackingSession { private get; set; }
        
        string SourceScreen;

        public void Prepare(Dictionary<string, object> data)
        {
            // The key must be present, because the Dictionary indexer throws KeyNotFoundException
            // when it is missing.
            SourceScreen = data[TrackingKeys.LSource].ToString();
        }

        public void AddParametersTo(Dictionary<string, object> data)
        {
            if (!SourceScreen.IsNullOrEmpty())
            {
                data[TrackingKeys.LSource] = SourceScreen;
            }
            data[TrackingKeys.RoundId] = TrackingSession.RoundId;
        }

        public void Dispose()
        {
            SourceScreen = null;
        }
    }
}
