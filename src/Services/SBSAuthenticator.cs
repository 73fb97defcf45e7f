using System.Collections;
using Alsanor.Coroutines;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Logs the device in to SBS and hands the user id to tracking and error analytics, so their
    /// reports name the user.
    /// </summary>
    public class SBSAuthenticator : IAuthenticator
    {
        private readonly NLog.Log Log = NLog.Log.Logger<SBSAuthenticator>();

        [Inject]
        public ITrackingService TrackingService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public IEnumerator Authenticate()
        {
            ErrorAnalyticsService.AddBreadcrumb("authenticate");
            return Authentication.Login()
                .ContinueWith(user =>
                {
                    Log.Info("logged in as {0}", user.user_id);
                    TrackingService.UpdateUserInfo(user.user_id);
                    ErrorAnalyticsService.UpdateUserInfo(Tracking.Tracking.Id, user.user_id);
                });
        }
    }
}
