/*
 * Removes a region iso item from the grid, its view and the saved state. Inside the same save it
 * runs the follow-up commands that may unlock subregions and add obstacles. It then removes the
 * item's tooltip and refreshes the iso items.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	internal class RemoveRegionCommand : ICommand
	{
		private readonly IsoItemState isoItem;

		[Inject] public GridMap GridMap { private get; set; }
		[Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }
		[Inject] public IsoItemStateService IsoItemStateService { private get; set; }
		[Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
		[Inject] public IslandIsometryController IslandIsometryController { private get; set; }
		[Inject] public InjectionFactory InjectionFactory { private get; set; }
		[Inject] public IGameStateService GameStateService { private get; set; }

		public RemoveRegionCommand(IsoItemState isoItem)
		{
			this.isoItem = isoItem;
		}

		public void Execute()
		{
			// Items that are not regions, or are no longer in the state service, are skipped. This
			// makes a repeated call for the same item do nothing.
			if (isoItem.Config.Category == IsoItemCategory.Region && IsoItemStateService.Contains(isoItem))
			{
				// The grid and the view are cleared before the save block, so the follow-up
				// commands run against a grid that no longer holds this region.
				GridMap.Remove(isoItem);

				IsoItemViewControllerService.Remove(isoItem);
				// Removing the item from state and running the follow-up commands share one save,
				// so they are saved together.
				GameStateService.Save(() =>
				{
					IsoItemStateService.Remove(isoItem);

					InjectionFactory.Create<TryUnlockSubregionsCommand>(isoItem).Execute();
					InjectionFactory.Create<AddObstaclesCommand>(isoItem).Execute();
				});

				IslandTooltipsController.RemoveTooltip(isoItem);
				IslandIsometryController.RefreshIsoItems();
			}
		}
	}
}
