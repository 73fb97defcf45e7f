/*
 * Decides on the title screen whether to offer the Facebook login. It continues at once when the
 * player is already logged in or the social state declines the screen. Otherwise it loads the
 * login scene additively, waits for the player's choice, then runs the Facebook login or the guest
 * path, unloads the scene and continues. Every path returns Continue, never PendingHardReload.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Start
{
    /// <summary>
    /// Offers the Facebook login on the title screen while the player is logged out and has
    /// reminders left. Playing as a guest uses up a reminder; the identity check after this step
    /// links a new login to the game user.
    /// </summary>
    public class TryShowLoginCommand : IResultCommandAsync<BootstrapState>
    {
        /// <summary>
        /// Only the basic profile is requested at login.
        /// </summary>
        private static readonly string[] ReadPermissions = { "public_profile" };

        [Inject]
        public IFacebookService FacebookService { private get; set; }

        [Inject]
        public SocialStateService SocialStateService { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public IEnumerator<BootstrapState> Execute()
        {
            if (FacebookService.IsLoggedIn() || !SocialStateService.FacebookStateService.ShouldShowTitleLoginScreen())
            {
                return Coroutines.Coroutines.Yield(BootstrapState.Continue);
            }

            ErrorAnalyticsService.AddBreadcrumb("show login");
            // Each step of this chain starts only after the previous one finishes, so the scene is
            // unloaded after the login or guest step ends.
            return SceneLoader.Load<LoginController>(typeof(LoginRoot), LoadSceneMode.Additive)
                .ContinueWith(controller => controller.DisplayAndAwaitChoice())
                .ContinueWith((bool withFacebook) => withFacebook ? LogIn() : PlayAsGuest())
                .ContinueWith(() =>
                {
                    SceneLoader.Unload(typeof(LoginRoot));
                    return BootstrapState.Continue;
                });
        }

        private System.Collections.IEnumerator LogIn()
        {
            var login = new WaitForCompletion<bool>();
            // The waiter completes when Facebook calls back, with true only when there was no
            // error and no cancellation.
            FB.LogInWithReadPermissions(ReadPermissions, result => login.Complete(result.Error == null && !result.Cancelled));
            return login.Await();
        }

        private System.Collections.IEnumerator PlayAsGuest()
        {
            // The reminder is stored through a save that this step does not wait for.
            GameStateService.Save(SocialStateService.FacebookStateService.SetFacebookConnectReminder);
            return Coroutines.Coroutines.Empty();
        }
    }
}
