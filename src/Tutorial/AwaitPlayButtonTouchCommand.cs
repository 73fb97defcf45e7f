/*
 * Waits for a touch on the funnel play button area, passing the play button animator from the
 * funnel island UI; unlike most sibling steps, it reports no tracking step.
 */
using System.Collections;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
	public class AwaitPlayButtonTouchCommand : ICommandAsync
	{
		[Inject]
		public FunnelIslandUIController FunnelIslandUIController { private get; set; }

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		public AwaitPlayButtonTouchCommand()
		{
		}

		public IEnumerator Execute()
		{
			return InjectionFactory.Create<AwaitTouchCommand>(FunnelConstants.PlayButtonRect, FunnelConstants.PlayButtonPivot, FunnelIslandUIController.SceneRoot.PlayButtonAnimator).Execute();
		}
	}
}
