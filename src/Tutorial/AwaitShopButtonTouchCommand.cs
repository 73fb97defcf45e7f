/*
 * Waits for a touch on the shop button area of the funnel island UI, passing its shop button
 * animator to AwaitTouchCommand, then reports the ShopOpened funnel step to tracking.
 */
using System.Collections;
using Alsanor.Coroutines;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
	public class AwaitShopButtonTouchCommand : ICommandAsync
	{
		[Inject]
		public FunnelIslandUIController FunnelIslandUIController { private get; set; }

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		[Inject]
		public ITrackingService TrackingService { private get; set; }

		public AwaitShopButtonTouchCommand()
		{
		}

		public IEnumerator Execute()
		{
			return InjectionFactory.Create<AwaitTouchCommand>(FunnelConstants.ShopButtonRect, FunnelConstants.ShopButtonPivot, FunnelIslandUIController.SceneRoot.ShopButtonAnimator).Execute()
				.ContinueWith(() => TrackingService.TrackFunnel(FunnelTrackingStep.ShopOpened, false));
		}
	}
}
