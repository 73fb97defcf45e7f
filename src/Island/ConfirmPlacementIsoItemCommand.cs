/*
 * Confirms a pending placement of an iso item. If the grid refuses the item's temporary position,
 * nothing happens. Otherwise the item is placed when it was dropped by a box or its cost can be
 * afforded; if not, the out-of-currency popup opens with the missing amount. A repeatable item
 * placed while other items already exist starts a fresh placement of the same config straight
 * away, one step further along the direction from the last-added item.
 */
using System;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    public class ConfirmPlacementIsoItemCommand : ICommand
    {
        [Inject] public IsoItemStateService IsoItemStateService { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public CurrencyStateService CurrencyStateService { private get; set; }
        [Inject] public GridMap GridMap { private get; set; }

        private readonly IsoItemState isoItem;
        private readonly Action onCancelAction;

        public ConfirmPlacementIsoItemCommand(IsoItemState isoItem, Action onCancelAction)
        {
            this.isoItem = isoItem;
            this.onCancelAction = onCancelAction;
        }

        public void Execute()
        {
            // A blocked footprint ends the command here, so nothing is charged and no popup opens.
            if (!GridMap.CanPlace(isoItem.TempPosition, isoItem.Config.Size, isoItem))
            {
                return;
            }

            // Box-dropped items skip the affordability check entirely.
            if (isoItem.Config.IsDroppedByBox || CurrencyStateService.CanBuy(isoItem.Config.Cost))
            {
                Place();
            }
            else
            {
                // The popup gets only the shortfall, not the full cost; onCancelAction is handed
                // on so cancelling the popup can undo the placement flow.
                CostConfig missingCurrency = CurrencyStateService.GetMissingCurrency(isoItem.Config.Cost);
                InjectionFactory.Create<OutOfCurrency.OpenOutOfCurrencyPopupCommand>(missingCurrency,
                                                                                                           null,
                                                                                                           TrackingValues.Source.Event.ConfirmPlacement,
                                                                                                           onCancelAction)
                                                                   .Execute();
            }
        }

        private void Place()
        {
            if (CanPlaceAnother())
            {
                // Read before PlaceIsoItemCommand runs, because that command adds isoItem to this
                // same service.
                IsoItemState previouslyPlaced = IsoItemStateService.LastAddedIsoItem();
                InjectionFactory.Create<PlaceIsoItemCommand>(isoItem).Execute();
                PlaceAnother(previouslyPlaced);
            }

            else
            {
                InjectionFactory.Create<PlaceIsoItemCommand>(isoItem).Execute();
            }
        }

        private bool CanPlaceAnother()
        {
            int itemsCount = IsoItemStateService.ItemsCount();
            bool canBeBoughtAgain = isoItem.Config.Behaviour.canBeBoughtAgain;

            // The count is taken before this item is added, so zero means there is no earlier item
            // to measure a direction from.
            return itemsCount > 0 && canBeBoughtAgain;
        }

        private void PlaceAnother(IsoItemState previouslyPlaced)
        {
            // For example, TempPosition (5,3) and a previous origin (2,3) give (3,0).
            // ClampPlacementDirection then reduces this offset before it is added to TempPosition
            // to get the next spot.
            IntVector distanceVector = isoItem.TempPosition - previouslyPlaced.Origin;
            distanceVector = distanceVector.ClampPlacementDirection();

            IntVector newVector = isoItem.TempPosition + distanceVector;
            // The config-based constructor is used, so EnterPlacementIsoItemCommand creates a new
            // item state at the new position rather than moving this one.
            InjectionFactory.Create<EnterPlacementIsoItemCommand>(isoItem.Config, newVector).Execute();
        }
    }
}
