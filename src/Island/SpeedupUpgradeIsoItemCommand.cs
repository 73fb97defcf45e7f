/*
 * Charges the instant-upgrade cost of an item's running upgrade and completes the upgrade at once.
 * If the player cannot afford it, the out-of-currency popup opens at the origin transform with the
 * missing amount, and nothing else happens. Otherwise the charge and a restart of the upgrade
 * timer at the current UTC time are saved together. After that the purchase is tracked, the
 * diamond counter is refreshed, the upgrade is accepted and the item is deselected.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Finishes a running upgrade at once for diamonds, priced by the time left. Without enough
    /// diamonds the out-of-currency popup opens from the button instead.
    /// </summary>
    public class SpeedupUpgradeIsoItemCommand : ICommand
    {
        private readonly IsoItemState isoItem;
        private readonly RectTransform origin;

        public SpeedupUpgradeIsoItemCommand(IsoItemState isoItem, RectTransform origin)
        {
            this.isoItem = isoItem;
            this.origin = origin;
        }

        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public IScheduler Scheduler { private get; set; }
        [Inject] public IsoItemStateService IsoItemStateService { private get; set; }
        [Inject] public CurrencyStateService CurrencyStateService { private get; set; }
        [Inject] public ITrackingService TrackingService { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }

        public void Execute()
        {
            CostConfig cost = IsoItemStateService.GetInstantUpgradeCost(isoItem);

            // The missing amount, not the full cost, is passed to the popup.
            if (!CurrencyStateService.CanBuy(cost))
            {
                InjectionFactory.Create<OutOfCurrency.OpenOutOfCurrencyPopupCommand>(
                    CurrencyStateService.GetMissingCurrency(cost), origin,
                    TrackingValues.Source.Event.SpeedUpgrade, null).Execute();
                return;
            }

            // The charge and the timer restart sit in one save callback, so both are saved
            // together.
            GameStateService.Save(() =>
            {
                CurrencyStateService.RemoveCurrency(cost);
                isoItem.StartUpgradeTimer(Scheduler.UtcNow);
            });

            // Tracking and the HUD refresh run after the save call and before the upgrade is
            // accepted.
            TrackPurchase(cost);
            HudViewControllerService.GetController(ResourceType.Diamond).UpdateResource(true);

            // Acceptance runs only after the state has been saved, and deselection comes last.
            InjectionFactory.Create<AcceptUpgradeIsoItemCommand>(isoItem).Execute();
            InjectionFactory.Create<DeselectionCommand>().Execute();
        }

        private void TrackPurchase(CostConfig cost)
        {
            // Logged as a timer purchase from the island source, with the currency in lower case
            // and the amount charged.
            TrackingService.Track(TrackingId.Purchase, new Dictionary<string, object>
            {
                {TrackingKeys.Purchase.IType, TrackingValues.Purchase.Timer},
                {TrackingKeys.Purchase.ItemId, isoItem.Id},
                {TrackingKeys.Purchase.Source, TrackingValues.Source.Iso},
                {TrackingKeys.Purchase.Currency, cost.CurrencyType.ToString().ToLower()},
                {TrackingKeys.Purchase.Qty, cost.Amount}
            });
        }
    }
}
