/*
 * Waits for a touch on the highscore screen's island button area, passing that button's animator
 * to AwaitTouchCommand, then reports the GoToIsland funnel step to tracking.
 */
using System.Collections;
using Alsanor.Coroutines;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
	public class AwaitHighscoreIslandButtonTouchCommand : ICommandAsync
	{
		[Inject]
		public SceneHighscoreController SceneHighscoreController { private get; set; }

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		[Inject]
		public ITrackingService TrackingService { private get; set; }

		public AwaitHighscoreIslandButtonTouchCommand()
		{
		}


		public IEnumerator Execute()
		{
			// Rect and pivot come from FunnelConstants, while the animator is read from the scene
			// root at call time.
			return InjectionFactory.Create<AwaitTouchCommand>(FunnelConstants.IslandButtonRect, FunnelConstants.IslandButtonPivot, SceneHighscoreController.SceneRoot.IslandButton.animator).Execute()
				.ContinueWith(() => TrackingService.TrackFunnel(FunnelTrackingStep.GoToIsland, false));
		}
	}
}
