/*
 * Decides how bootstrap continues once the Facebook login has been checked. A logged-in player is
 * associated with Facebook through the identity service. A successful merge shows a success popup
 * and then requests a hard reload. A failed merge logs out of Facebook and also requests a hard
 * reload. Any other result lets bootstrap continue. When the service needs a choice between two
 * accounts, it calls MergeHandler, which loads the login and merge popup scenes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NLog;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Services.Identity;

namespace Alsanor.Adv5.Start
{
	public class PerformIdentityCheckCommand : IResultCommandAsync<BootstrapState>
	{
		[Inject]
		public IFacebookService FacebookService { private get; set; }

		[Inject]
		public SceneLoader SceneLoader { private get; set; }

		[Inject]
		public IIdentityService IdentityService { private get; set; }

		private readonly Log Log = Log.Logger<PerformIdentityCheckCommand>();

		public IEnumerator<BootstrapState> Execute()
		{
			// A player who is not logged in gets Continue immediately, and the identity service is
			// never called.
			if (FacebookService.IsLoggedIn())
			{
				return IdentityService
					.AssociateWithFacebook(MergeHandler)
					.ContinueWith(result =>
					{
						if (result == IdentityResult.MergeSuccess)
						{
							return DisplaySuccessPopup()
								.ContinueWith(() => BootstrapState.PendingHardReload);
						}

						// An association error is only logged and then falls through to Continue.
						if (result == IdentityResult.AssociationError)
						{
							Log.Warn("fb association failed");
						}

						// Fb profile was already a user in the game. Kick him from his fb identity
						if (result == IdentityResult.MergeError)
						{
							Log.Warn("fb identity merge failed");
							FacebookService.Logout();
							return Alsanor.Coroutines.Coroutines.Yield(BootstrapState.PendingHardReload);
						}

						return Alsanor.Coroutines.Coroutines.Yield(BootstrapState.Continue);
					});
			}

			return Alsanor.Coroutines.Coroutines.Yield(BootstrapState.Continue);
		}

		/// <summary>
		/// Replaces the current scenes with the login scene in Single mode and shows it empty. It
		/// then loads the merge popup additively on top and initializes it with both user ids. The
		/// enumerator yields whatever that last step produces.
		/// </summary>
		private IEnumerator<string> MergeHandler(string localUserId, string remoteUserId)
		{
			return SceneLoader.Load<LoginController>(typeof(LoginRoot), UnityEngine.SceneManagement.LoadSceneMode.Single, true)
				.ContinueWith(controller => controller.DisplayEmpty())
				.ContinueWith(() => SceneLoader.Load<GameStateMergePopupController>(typeof(GameStateMergePopupRoot), UnityEngine.SceneManagement.LoadSceneMode.Additive, true))
				.ContinueWith(controller => controller.Init(localUserId, remoteUserId));
		}

		/// <summary>
		/// Loaded additively so the current scene stays underneath. The controller is shown with
		/// the Facebook source title.
		/// </summary>
		private IEnumerator DisplaySuccessPopup()
		{
			return SceneLoader.Load<FacebookConnectSuccessPopupController>(typeof (FacebookConnectSuccessPopupRoot), UnityEngine.SceneManagement.LoadSceneMode.Additive, true)
				.ContinueWith(controller => controller.Display(TrackingValues.Facebook.SourceTitle));
		}
	}
}
