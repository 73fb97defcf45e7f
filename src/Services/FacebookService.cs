/*
 * The SDK is started through a completion signal that is finished at once when the SDK is already
 * running, or otherwise in the FB.Init callback. Init then fetches the player's name only when
 * someone is logged in. The fetched name lives in facebookName, which FetchName sets, FacebookName
 * reads and Logout clears.
 */
using System.Collections;
using Facebook.Unity;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Wraps the Facebook SDK: starts it, keeps the logged-in player's name and logs the game's
    /// app events and purchases.
    /// </summary>
    public class FacebookService : IFacebookService
    {
        private readonly NLog.Log Log = NLog.Log.Logger<FacebookService>();

        private string facebookName = string.Empty;

        /// <summary>
        /// Ends once the SDK is started and, for a logged-in player, the name is fetched.
        /// </summary>
        public IEnumerator Init()
        {
            var initialised = new WaitForCompletion();
            // A second Init, as after a login, skips FB.Init and only fetches the name again.
            if (FB.IsInitialized)
            {
                initialised.Complete();
            }
            else
            {
                FB.Init(() =>
                {
                    // ActivateApp runs only on the path that actually starts the SDK.
                    FB.ActivateApp();
                    initialised.Complete();
                });
            }

            return initialised.Await().ContinueWith(() => IsLoggedIn() ? FetchName() : Coroutines.Coroutines.Empty());
        }

        public bool IsLoggedIn()
        {
            return FB.IsLoggedIn;
        }

        /// <summary>
        /// Empty while no one is logged in.
        /// </summary>
        public string FacebookId()
        {
            return AccessToken.CurrentAccessToken == null ? string.Empty : AccessToken.CurrentAccessToken.UserId;
        }

        public string FacebookName()
        {
            // The name is gated on the SDK's login state, so it reads empty even if the session
            // ended without Logout clearing it.
            return IsLoggedIn() ? facebookName : string.Empty;
        }

        public void Logout()
        {
            FB.LogOut();
            facebookName = string.Empty;
        }

        public void Track(string eventName)
        {
            FB.LogAppEvent(eventName);
        }

        public void TrackPurchase(float price, string currencyCode)
        {
            FB.LogPurchase(price, currencyCode);
        }

        private IEnumerator FetchName()
        {
            var answered = new WaitForCompletion();
            FB.API("/me?fields=name", HttpMethod.GET, result =>
            {
                object name;
                // A non-string name becomes empty; on failure the earlier name is kept.
                if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null && result.ResultDictionary.TryGetValue("name", out name))
                {
                    facebookName = name as string ?? string.Empty;
                }
                else
                {
                    Log.Warn("could not fetch the Facebook name: {0}", result.Error);
                }
                // Completed on both branches, so Init's wait also ends when the request fails.
                answered.Complete();
            });
            return answered.Await();
        }
    }
}
