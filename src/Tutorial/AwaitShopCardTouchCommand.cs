/*
 * Waits for a touch on the shop card area, then reports the BuyChairs funnel step; it is the only
 * touch step here that passes no animator to AwaitTouchCommand.
 */
using System.Collections;
using Alsanor.Coroutines;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
	public class AwaitShopCardTouchCommand : ICommandAsync
	{
		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		[Inject]
		public ITrackingService TrackingService { private get; set; }

		public AwaitShopCardTouchCommand()
		{
		}

		public IEnumerator Execute()
		{
			return InjectionFactory.Create<AwaitTouchCommand>(FunnelConstants.ShopCardRect, FunnelConstants.ShopCardPivot).Execute()
				.ContinueWith(() => TrackingService.TrackFunnel(FunnelTrackingStep.BuyChairs, false));
		}
	}
}
