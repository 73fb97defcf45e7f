/*
 * Ends the current iso item selection. It puts the item back to its grid-derived sorting order in
 * both the view and the construction controller, clears the selection, and then refreshes the side
 * UI, neighbour connections, context menus, tooltips and the placement sound.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class DeselectionCommand : ICommand
	{
		[Inject] public IsoItemViewControllerService IsoItemViewControllerService { get; set; }
		[Inject] public SelectedIsoItemProvider SelectedIsoItemProvider { get; set; }
		[Inject] public IslandContextMenuController IslandContextMenuController { get; set; }
		[Inject] public IslandTooltipsController IslandTooltipsController { get; set; }
		[Inject] public InjectionFactory InjectionFactory { get; set; }
		[Inject] public AudioService AudioService { get; set; }
		[Inject] public IslandConstructionController IslandConstructionController { get; set; }


		public void Execute()
		{
			// Does nothing when no item is selected.
			if (SelectedIsoItemProvider.SelectedIsoItem != null)
			{
				//reset z depth
				IsoItemState isoItemState = SelectedIsoItemProvider.SelectedIsoItem;
				// The sorting order is recomputed from the grid position, which undoes any raised
				// depth the item had while selected.
				int originalZDepth = Grid.SortingOrder(isoItemState);
				IsoItemViewController isoItemViewController = IsoItemViewControllerService.GetViewController(isoItemState);
				isoItemViewController.Deselect();
				isoItemViewController.SetSortingOrder(originalZDepth);
				IslandConstructionController.SetSortingOrder(isoItemState, originalZDepth);
				// The selection is cleared before the follow-up commands run, so they see no
				// selected item.
				SelectedIsoItemProvider.SelectedIsoItem = null;
				InjectionFactory.Create<ShowIslandSideUICommand>().Execute();
				InjectionFactory.Create<UpdateConnectedNeighboursCommand>(isoItemState, isoItemState.Origin).Execute();
				IslandContextMenuController.HideAll();
				IslandTooltipsController.Refresh();
				AudioService.PlaySFX(AudioId.iso_item_place);
			}
		}
	}
}
