/*
 * Waits for a touch inside the garden chair placement area, passing the placement view's confirm
 * button animator to AwaitTouchCommand, then reports the PlaceChairs funnel step to tracking.
 */
using System.Collections;
using Alsanor.Coroutines;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
	public class AwaitGardenChairPlacementTouchCommand : ICommandAsync
	{
		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		[Inject]
		public IslandContextMenuController IslandContextMenuController { private get; set; }

		[Inject]
		public ITrackingService TrackingService { private get; set; }

		public AwaitGardenChairPlacementTouchCommand()
		{
		}

		public IEnumerator Execute()
		{
			// The animator is read from the context menu's placement view, so that view must
			// already exist when Execute is called.
			var animator = IslandContextMenuController.SceneRoot.PlacementView.ConfirmButton.animator;
			return InjectionFactory.Create<AwaitTouchCommand>(FunnelConstants.GardenChairPlacementRect, FunnelConstants.GardenChairPlacementPivot, animator)
				.Execute()
				.ContinueWith(() => TrackingService.TrackFunnel(FunnelTrackingStep.PlaceChairs, false));
		}
	}
}
