/*
 * Centres the island camera on the top-aligned world position of the garden chairs, raised by
 * GardenChairsCameraOffsetY, then applies the funnel zoom level.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using UnityEngine;

namespace Alsanor.Adv5.Tutorial
{
	class LookAtChairsCommand : ICommand
	{
		[Inject]
		public IslandIsometryController IslandIsometryController { private get; set; }

		public LookAtChairsCommand()
		{
		}

		public void Execute()
		{
			var position = Grid.WorldPositionUsingAlignment(FunnelConstants.GardenChairsPosition, 1, Alignment.Top);
			position.y += FunnelConstants.GardenChairsCameraOffsetY;
			IslandIsometryController.LookAt(position);
			IslandIsometryController.Zoom(FunnelConstants.GardenChairsCameraZoom, 0);
		}
	}
}
