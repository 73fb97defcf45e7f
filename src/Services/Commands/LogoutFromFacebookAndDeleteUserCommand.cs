using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HardReload;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services.Commands
{
	/// <summary>
	/// Logs out of Facebook and drops the local user, whose state stays with the Facebook profile,
	/// then reloads the game, which starts as a new user.
	/// </summary>
	public class LogoutFromFacebookAndDeleteUserCommand : ICommandAsync
	{
		[Inject] public IFacebookService FacebookService { private get; set; }
		[Inject] public ITrackingService TrackingService { private get; set; }
		[Inject] public IGameStateService GameStateService { private get; set; }
		[Inject] public SceneLoader SceneLoader { private get; set; }

		public IEnumerator Execute()
		{
			TrackingService.Track(TrackingId.Facebook, new Dictionary<string, object> {
				{TrackingKeys.Facebook.FbAction, TrackingValues.Facebook.Logout},
				{TrackingKeys.Facebook.Source, TrackingValues.Facebook.SourceSettings}
			});
			FacebookService.Logout();

			// The reload waits for the reset, so the game starts from the fresh user.
			return GameStateService.ResetUser()
				.ContinueWith((bool result) => SceneLoader.Load<HardReloadController>(typeof(HardReloadRoot), LoadSceneMode.Single, false));
		}
	}
}
