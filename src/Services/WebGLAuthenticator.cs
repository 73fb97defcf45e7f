using System.Collections;
using Alsanor.Coroutines;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// In the browser the game runs inside Facebook, so Facebook is started before the SBS login
    /// and the Facebook id is handed to tracking.
    /// </summary>
    public class WebGLAuthenticator : IAuthenticator
    {
        [Inject]
        public IFacebookService FacebookService { private get; set; }

        [Inject]
        public ITrackingService TrackingService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public IEnumerator Authenticate()
        {
            ErrorAnalyticsService.AddBreadcrumb("authenticate");
            return FacebookService.Init()
                .ContinueWith(() => Authentication.Login())
                .ContinueWith(user =>
                {
                    TrackingService.UpdateUserInfo(user.user_id);
                    TrackingService.SetFacebookId(FacebookService.FacebookId());
                    ErrorAnalyticsService.UpdateUserInfo(FacebookService.FacebookId(), user.user_id);
                });
        }
    }
}
