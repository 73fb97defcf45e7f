using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Selects an item: the previous selection is cleared, the item is drawn above everything and
    /// highlighted, and the context menu for its state opens in place of the side UI.
    /// </summary>
    public class SelectionCommand : ICommand
    {
        /// <summary>
        /// Above the sorting order of any tile of the island, so the lifted item covers its
        /// neighbours.
        /// </summary>
        public static readonly int SelectedSortingOrder = Grid.SortingOrder(IntVector.Zero, 0) + 100;

        private readonly IsoItemState isoItem;

        public SelectionCommand(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
        }

        [Inject] public SelectedIsoItemProvider SelectedIsoItemProvider { private get; set; }
        [Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }
        [Inject] public IslandConstructionController IslandConstructionController { private get; set; }
        [Inject] public IslandContextMenuController IslandContextMenuController { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }

        public void Execute()
        {
            if (SelectedIsoItemProvider.SelectedIsoItem == isoItem)
            {
                return;
            }

            InjectionFactory.Create<DeselectionCommand>().Execute();

            SelectedIsoItemProvider.SelectedIsoItem = isoItem;
            isoItem.TempPosition = isoItem.Origin;

            IsoItemViewController viewController = IsoItemViewControllerService.GetViewController(isoItem);
            viewController.SetSortingOrder(SelectedSortingOrder);
            IslandConstructionController.SetSortingOrder(isoItem, SelectedSortingOrder);
            viewController.Select();

            InjectionFactory.Create<HideIslandSideUICommand>().Execute();
            // Connected neighbours drop their link to the selected item while it is lifted.
            InjectionFactory.Create<UpdateConnectedNeighboursCommand>(isoItem, isoItem.Origin).Execute();
            IslandContextMenuController.Display(isoItem);
            IslandTooltipsController.Refresh();
        }
    }
}
