/*
 * Waits for a touch on the full-screen rect, passing the seasonal popup's show button animator,
 * and then unfolds the seasonal set.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
	public class AwaitSeasonalPopupShowTouchCommand : ICommandAsync
	{
		public AwaitSeasonalPopupShowTouchCommand()
		{
		}

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		[Inject]
		public SeasonalSetPopupController SeasonalPopupController { private get; set; }

		public IEnumerator Execute()
		{
			// Unfolding is chained after the touch, so the set stays folded until that touch has
			// been handled.
			return InjectionFactory.Create<AwaitTouchCommand>(FunnelConstants.FullScreenRect, FunnelConstants.FullScreenPivot, SeasonalPopupController.SceneRoot.ShowButtonAnimator).Execute()
				.ContinueWith(() => SeasonalPopupController.UnfoldSeasonalSet());
		}
	}
}
