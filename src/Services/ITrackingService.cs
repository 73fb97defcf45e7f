/*
 * Analytics: after Init it is given the user id, the Facebook id and the game-state readiness,
 * then tracks named events with optional data, funnel steps and landmark progress, and returns
 * default payment parameters.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public interface ITrackingService
    {
        void Init();

        void UpdateUserInfo(string userId);

        void GameStateInitialized();

        void SetFacebookId(string facebookId);

        Dictionary<string, object> PaymentDefaultParamters();

        void Track(string callName, Dictionary<string, object> data = null);

        void TrackFunnel(FunnelTrackingStep step, bool optional = false);

        void TrackLandmarkProgress(IsoItemState isoItem, string action, string videoId = null);
    }
}
