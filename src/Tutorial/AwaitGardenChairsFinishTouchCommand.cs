/*
 * Waits for a touch on the garden chairs finish area, using the finish button animator of the
 * active timer tooltip, then reports the FinishChairs funnel step to tracking.
 */
using System.Collections;
using System.Linq;
using Alsanor.Coroutines;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
	public class AwaitGardenChairsFinishTouchCommand : ICommandAsync
	{

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		[Inject]
		public IslandTooltipsController IslandTooltipsController { private get; set; }

		[Inject]
		public ITrackingService TrackingService { private get; set; }

		public AwaitGardenChairsFinishTouchCommand()
		{
		}

		public IEnumerator Execute()
		{
			// A timer tooltip must be active: with none, FirstOrDefault yields null and reading
			// its button on the next line throws.
			var tooltip = IslandTooltipsController.GetActiveTooltips().FirstOrDefault(t => t is TimerTooltipView);
			var animator = (tooltip as TimerTooltipView).TimerFinishedButton.animator;

			return InjectionFactory.Create<AwaitTouchCommand>(FunnelConstants.GardenChairsFinishRect, FunnelConstants.GardenChairsFinishPivot, animator)
				.Execute()
				.ContinueWith(() => TrackingService.TrackFunnel(FunnelTrackingStep.FinishChairs, false));
		}
	}
}
