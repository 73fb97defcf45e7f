using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.HardReload;
using Alsanor.Coroutines;
using Alsanor.Services.Identity;

namespace Alsanor.Adv5.Services.Commands
{
	/// <summary>
	/// Logs in with Facebook and links the profile to the game user. A new link shows the success
	/// popup and then the connect reward if it is still unclaimed; a profile that already belonged
	/// to another user lets the player pick a state, and a merge reloads the game in it.
	/// </summary>
	public class LoginWithFacebookCommand : ICommandAsync
	{
		private static readonly string[] ReadPermissions = { "public_profile" };

		private readonly NLog.Log Log = NLog.Log.Logger<LoginWithFacebookCommand>();
		private readonly string source;

		[Inject] public IFacebookService FacebookService { private get; set; }
		[Inject] public IIdentityService IdentityService { private get; set; }
		[Inject] public ITrackingService TrackingService { private get; set; }
		[Inject] public IGameStateService GameStateService { private get; set; }
		[Inject] public SocialStateService SocialStateService { private get; set; }
		[Inject] public SceneLoader SceneLoader { private get; set; }

		/// <param name="source">Tracked as where the login started, e.g. TrackingValues.Facebook.SourceSettings.</param>
		public LoginWithFacebookCommand(string source)
		{
			this.source = source;
		}

		public IEnumerator Execute()
		{
			return LogIn()
				.ContinueWith((bool loggedIn) => loggedIn ? AssociateWithFacebook() : Coroutines.Coroutines.Empty());
		}

		private IEnumerator<bool> LogIn()
		{
			var login = new WaitForCompletion<bool>();
			FB.LogInWithReadPermissions(ReadPermissions, result =>
			{
				login.Complete(result.Error == null && !result.Cancelled && FacebookService.IsLoggedIn());
			});

			return login.Await().ContinueWith((bool loggedIn) =>
			{
				Track(loggedIn ? TrackingValues.Facebook.Login : TrackingValues.Facebook.LoginFailed);
				return loggedIn;
			});
		}

		private IEnumerator AssociateWithFacebook()
		{
			return IdentityService.AssociateWithFacebook(MergeHandler)
				.ContinueWith((IdentityResult result) => HandleIdentityResult(result));
		}

		private IEnumerator HandleIdentityResult(IdentityResult result)
		{
			switch (result)
			{
				case IdentityResult.AssociationSuccess:
					TrackingService.SetFacebookId(FacebookService.FacebookId());
					GameStateService.Save(SocialStateService.FacebookStateService.SetGameStateFacebookUserId);
					// Init again fetches the name of the player now logged in.
					return FacebookService.Init()
						.ContinueWith(() => DisplaySuccessPopup())
						.ContinueWith(() => TryDisplayReward());

				case IdentityResult.MergeSuccess:
					// The game user is now the one the profile belonged to, so the game restarts
					// in that user's state.
					return DisplaySuccessPopup().ContinueWith(() => HardReload());

				case IdentityResult.MergeError:
					// The profile stays with its other user; this user goes on without Facebook.
					Log.Warn("fb identity merge failed");
					FacebookService.Logout();
					Track(TrackingValues.Facebook.LoginFailed);
					return Coroutines.Coroutines.Empty();

				default:
					Log.Warn("fb association failed");
					return Coroutines.Coroutines.Empty();
			}
		}

		/// <summary>
		/// Called by the identity service when the profile belongs to another user; yields the user
		/// id the player picks in the merge popup.
		/// </summary>
		private IEnumerator<string> MergeHandler(string localUserId, string remoteUserId)
		{
			return SceneLoader.Load<GameStateMergePopupController>(typeof(GameStateMergePopupRoot), LoadSceneMode.Additive, true)
				.ContinueWith(controller => controller.Init(localUserId, remoteUserId));
		}

		private IEnumerator DisplaySuccessPopup()
		{
			return SceneLoader.Load<FacebookConnectSuccessPopupController>(typeof(FacebookConnectSuccessPopupRoot), LoadSceneMode.Additive, true)
				.ContinueWith(controller => controller.Display(source));
		}

		private IEnumerator TryDisplayReward()
		{
			if (!SocialStateService.FacebookStateService.CanClaimFacebookReward())
			{
				return Coroutines.Coroutines.Empty();
			}

			return SceneLoader.Load<FacebookConnectRewardController>(typeof(FacebookConnectRewardRoot), LoadSceneMode.Additive, false)
				.ContinueWith(controller => controller.Display());
		}

		private IEnumerator HardReload()
		{
			return SceneLoader.Load<HardReloadController>(typeof(HardReloadRoot), LoadSceneMode.Single, false);
		}

		private void Track(string action)
		{
			TrackingService.Track(TrackingId.Facebook, new Dictionary<string, object> {
				{TrackingKeys.Facebook.FbAction, action},
				{TrackingKeys.Facebook.Source, source}
			});
		}
	}
}
