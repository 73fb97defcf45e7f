/*
 * Reads the coins a building has made up to the scheduler's current time. When there are any, one
 * save adds them to the player and collects them from the building. Then the income is tracked,
 * the island's tooltips are refreshed, a floating number is shown over the building, and a coin
 * flight starts from the building's on-screen centre to the coin counter.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Collects the coins a building has made since the last collection: they go to the player,
    /// float above the building and fly to the coin counter.
    /// </summary>
    public class CollectCoinsCommand : ICommand
    {
        private readonly IsoItemState isoItem;

        public CollectCoinsCommand(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
        }

        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public IScheduler Scheduler { private get; set; }
        [Inject] public IsoItemStateService IsoItemStateService { private get; set; }
        [Inject] public CurrencyStateService CurrencyStateService { private get; set; }
        [Inject] public ITrackingService TrackingService { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }
        [Inject] public IslandIsometryController IslandIsometryController { private get; set; }
        [Inject] public IslandUIController IslandUIController { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }

        public void Execute()
        {
            CostConfig coins = isoItem.GetCurrentGeneratedCoins(Scheduler.UtcNow);
            // Zero or fewer coins means nothing is saved, tracked or shown.
            if (coins.Amount <= 0)
            {
                return;
            }

            // Adding the currency and collecting from the building sit in one save, so they are
            // stored together.
            GameStateService.Save(() =>
            {
                CurrencyStateService.AddCurrency(coins);
                IsoItemStateService.CollectCoins(isoItem);
            });

            TrackIncome(coins);
            // Refresh runs after the save, so tooltips read the state with the coins already
            // collected.
            IslandTooltipsController.Refresh();

            InjectionFactory.Create<ShowFloatingNumberCommand>(new List<DooberResource> {coins.ToDooberResource()}, isoItem).Execute();
            FlyCoins(coins);
        }

        private void FlyCoins(CostConfig coins)
        {
            // The iso camera turns the view's world centre into screen space, and the flight uses
            // the island UI canvas's sorting order.
            Vector3 worldPosition = IsoItemViewControllerService.GetViewController(isoItem).GetViewCenterPosition();
            var config = new DooberFlyConfig
            {
                Direction = DooberFlyDirection.ToResource,
                Resource = coins.ToDooberResource(),
                ScreenPos = IslandIsometryController.SceneRoot.IsoCamera.WorldToScreenPoint(worldPosition),
                SortingOrder = IslandUIController.SceneRoot.Canvas.sortingOrder,
                ShowFlourish = true
            };

            // The flight is handed to StartAndCatch rather than awaited, so Execute returns before
            // it ends.
            InjectionFactory.Create<ResourceDooberFlyCommand>(ResourceType.Coin, config).Execute().StartAndCatch();
        }

        private void TrackIncome(CostConfig coins)
        {
            // Income reuses the Purchase keys but sends only the item id, the lowercased currency
            // and the amount.
            TrackingService.Track(TrackingId.Income, new Dictionary<string, object>
            {
                {TrackingKeys.Purchase.ItemId, isoItem.Id},
                {TrackingKeys.Purchase.Currency, coins.CurrencyType.ToString().ToLower()},
                {TrackingKeys.Purchase.Qty, coins.Amount}
            });
        }
    }
}
