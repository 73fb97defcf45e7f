using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Puts a moved item down where it was dragged to, if it fits there; otherwise nothing
    /// happens and the item stays in movement mode.
    /// </summary>
    public class ConfirmMovementIsoItemCommand : ICommand
    {
        private readonly IsoItemState isoItem;

        public ConfirmMovementIsoItemCommand(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
        }

        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public GridMap GridMap { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }

        public void Execute()
        {
            if (!GridMap.CanPlace(isoItem.TempPosition, isoItem.Config.Size, isoItem))
            {
                return;
            }

            IntVector oldPosition = isoItem.Origin;
            GameStateService.Save(() => GridMap.MoveTo(isoItem, isoItem.TempPosition));
            isoItem.IsInMovementMode = false;

            InjectionFactory.Create<DeselectionCommand>().Execute();
            // The neighbours left behind lose their link to the item.
            InjectionFactory.Create<UpdateConnectedNeighboursCommand>(isoItem, oldPosition).Execute();
            IslandTooltipsController.RemoveTooltip(isoItem);
            IslandTooltipsController.CreateTooltip(isoItem);
        }
    }
}
