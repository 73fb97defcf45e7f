/*
 * Centers the island camera on the given iso item, then zooms in with fixed zoom parameters.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class FocusIsoItemCommand : ICommand

	{
		public IsoItemState isoItem;

		public FocusIsoItemCommand(IsoItemState isoItem)
		{
			this.isoItem = isoItem;
		}

		[Inject] public IslandIsometryController IslandIsometryController { private get; set; }
		[Inject] public IslandMovementController IslandMovementController { private get; set; }

		public void Execute()
		{
			IslandMovementController.CenterAt(isoItem);
			IslandIsometryController.Zoom(0.25f, 0.4f);
		}
	}
}
