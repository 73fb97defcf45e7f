/*
 * Checks the price against the player's currency first. When it can be paid, one save takes the
 * currency, removes the item from state and claims the rewards. Only after that is the obstacle
 * taken off the grid, its view and tooltip removed, the purchase tracked and all HUD counters
 * tweened to their new amounts.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Clears an obstacle from the island for the price in its config and claims its obstacle
    /// rewards. Without enough currency the out-of-currency popup opens from the button and the
    /// obstacle stays.
    /// </summary>
    public class ClearObstacleCommand : ICommand
    {
        private readonly IsoItemState isoItem;
        private readonly RectTransform origin;

        public ClearObstacleCommand(IsoItemState isoItem, RectTransform origin)
        {
            this.isoItem = isoItem;
            this.origin = origin;
        }

        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public IsoItemStateService IsoItemStateService { private get; set; }
        [Inject] public CurrencyStateService CurrencyStateService { private get; set; }
        [Inject] public ITrackingService TrackingService { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public GridMap GridMap { private get; set; }
        [Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }
        [Inject] public ObstacleRewardConfigService ObstacleRewardConfigService { private get; set; }
        [Inject] public RewardControllerFactory RewardControllerFactory { private get; set; }

        public void Execute()
        {
            CostConfig cost = isoItem.Config.Cost;

            if (!CurrencyStateService.CanBuy(cost))
            {
                // The popup gets the shortfall from GetMissingCurrency, not the full price, and
                // nothing is saved or removed on this path.
                InjectionFactory.Create<OutOfCurrency.OpenOutOfCurrencyPopupCommand>(
                    CurrencyStateService.GetMissingCurrency(cost), origin,
                    TrackingValues.Source.Event.ClearObstacles, null).Execute();
                return;
            }

            // The selection goes first, while the item still has its view.
            InjectionFactory.Create<DeselectionCommand>().Execute();

            // Reward controllers are built from the item's config id before the save, so their
            // claims land in the same save as the payment and the removal.
            RewardController[] rewards = RewardControllerFactory.Create(ObstacleRewardConfigService.GetRewards(isoItem.Config.Id));
            GameStateService.Save(() =>
            {
                CurrencyStateService.RemoveCurrency(cost);
                IsoItemStateService.Remove(isoItem);
                foreach (RewardController reward in rewards)
                {
                    reward.Claim();
                }
            });

            // Freeing the grid cells lets later placements use this spot.
            GridMap.Remove(isoItem);
            IsoItemViewControllerService.Remove(isoItem);
            IslandTooltipsController.RemoveTooltip(isoItem);

            TrackPurchase(cost);
            // The update is animated, so every counter moves to its new value, including those the
            // rewards added to.
            HudViewControllerService.UpdateAllResources(true);
        }

        private void TrackPurchase(CostConfig cost)
        {
            // Item type and currency are sent as lowercased enum names, e.g. CurrencyType.Coins is
            // sent as coins. The quantity is the full config amount.
            TrackingService.Track(TrackingId.Purchase, new Dictionary<string, object>
            {
                {TrackingKeys.Purchase.IType, isoItem.Config.Category.ToString().ToLower()},
                {TrackingKeys.Purchase.ItemId, isoItem.Id},
                {TrackingKeys.Purchase.Source, TrackingValues.Source.Iso},
                {TrackingKeys.Purchase.Currency, cost.CurrencyType.ToString().ToLower()},
                {TrackingKeys.Purchase.Qty, cost.Amount}
            });
        }
    }
}
