using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Drops an item that was being placed: its view goes and nothing is paid. An item taken
    /// from the inventory stays in the inventory.
    /// </summary>
    public class CancelPlacementIsoItemCommand : ICommand
    {
        private readonly IsoItemState isoItem;

        public CancelPlacementIsoItemCommand(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
        }

        [Inject] public SelectedIsoItemProvider SelectedIsoItemProvider { private get; set; }
        [Inject] public SelectionViewController SelectionViewController { private get; set; }
        [Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }
        [Inject] public IslandContextMenuController IslandContextMenuController { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }

        public void Execute()
        {
            isoItem.IsInPlacementMode = false;

            SelectionViewController.Deselect();
            IsoItemViewControllerService.Remove(isoItem);
            if (SelectedIsoItemProvider.SelectedIsoItem == isoItem)
            {
                SelectedIsoItemProvider.SelectedIsoItem = null;
            }

            IslandContextMenuController.HideAll();
            InjectionFactory.Create<ShowIslandSideUICommand>().Execute();
            // Connectable neighbours of the spot drop their link to the dropped item.
            InjectionFactory.Create<UpdateConnectedNeighboursCommand>(isoItem, isoItem.TempPosition).Execute();
            IslandTooltipsController.Display();
        }
    }
}
