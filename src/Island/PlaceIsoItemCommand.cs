/*
 * Commits an iso item to the island. Inside one game-state save, it takes the item from inventory
 * if it is held there, or otherwise deducts its cost. It then moves the item from TempPosition to
 * Origin, ends placement mode, registers it with the state service and grid, deselects it and, for
 * non-buildings, starts its upgrade. After the save it tracks the purchase, updates neighbours,
 * hides the context menu, restores the side UI and tooltips, registers buildings as constructions,
 * shows the spent cost as a floating number and refreshes the coin and diamond HUD.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    public class PlaceIsoItemCommand : ICommand
    {
        [Inject] public IsoItemStateService IsoItemStateService { get; set; }
        [Inject] public IslandContextMenuController IslandContextMenuController { get; set; }
        [Inject] public InjectionFactory InjectionFactory { get; set; }
        [Inject] public CurrencyStateService CurrencyStateService { get; set; }
        [Inject] public IslandUIController IslandUIController { get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { get; set; }
        [Inject] public GridMap GridMap { get; set; }
        [Inject] public IGameStateService GameStateService { get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { get; set; }
        [Inject] public IslandConstructionController IslandConstructionController { get; set; }
        [Inject] public ITrackingService TrackingService { get; set; }
        [Inject] public InventoryStateService InventoryStateService { get; set; }
        [Inject] public SeasonalStateService SeasonalStateService { get; set; }

        private readonly IsoItemState isoItem;

        public PlaceIsoItemCommand(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
        }

        public void Execute()
        {
            GameStateService.Save(() =>
            {
                // An item held in inventory is already owned, so no currency is taken; shop
                // notifications refresh because the inventory changed.
                if (InventoryStateService.Contains(isoItem))
                {
                    InventoryStateService.Remove(isoItem);
                    IslandUIController.UpdateShopNotifications();
                }
                else
                {
                    CurrencyStateService.RemoveCurrency(isoItem.Config.Cost);
                }

                // Origin is set first, so Add and GridMap.Place use the confirmed position.
                isoItem.Origin = isoItem.TempPosition;
                isoItem.IsInPlacementMode = false;
                IsoItemStateService.Add(isoItem);
                GridMap.Place(isoItem);
                InjectionFactory.Create<DeselectionCommand>().Execute();

                // Non-buildings start their upgrade immediately; buildings are handed to
                // IslandConstructionController after the save instead.
                if (isoItem.Config.Category != IsoItemCategory.Building)
                {
                    InjectionFactory.Create<StartUpgradeIsoItemCommand>(isoItem).Execute();
                }
            });

            // Everything from here on runs after the save callback returns.
            TrackPurchase();

            // Uses Origin, which was set to TempPosition inside the save above.
            InjectionFactory.Create<UpdateConnectedNeighboursCommand>(isoItem, isoItem.Origin).Execute();

            IslandContextMenuController.HideAll();
            IslandUIController.ShowSideUI();
            IslandTooltipsController.CreateTooltip(isoItem);
            IslandTooltipsController.Display();

            if (isoItem.Config.Category == IsoItemCategory.Building)
            {
                IslandConstructionController.AddConstruction(isoItem);
            }

            ShowFloatingNumber();
            HudViewControllerService.GetController(ResourceType.Coin).UpdateResource(true);
            HudViewControllerService.GetController(ResourceType.Diamond).UpdateResource(true);
        }

        private void TrackPurchase()
        {
            IsoItemConfig item = isoItem.Config;
            // Category and currency are lowercased. Source is always Shop, and Timer is the
            // current level's upgrade duration.
            Dictionary<string, object> eventProperties = new Dictionary<string, object>
			{
				{TrackingKeys.Purchase.IType, item.Category.ToString().ToLower()},
				{TrackingKeys.Purchase.ItemId, item.Id},
				{TrackingKeys.Purchase.Source, TrackingValues.Purchase.Shop},
				{TrackingKeys.Purchase.Currency, item.Cost.CurrencyType.ToString().ToLower()},
				{TrackingKeys.Purchase.Qty, item.Cost.Amount},
				{TrackingKeys.Purchase.Timer, isoItem.CurrentLevelConfig().Upgrade.Duration}
			};

            // Seasonal keys are added only when a season is active and its config lists this item
            // id.
            if (SeasonalStateService.IsSeasonalActive)
            {
                SeasonalConfig seasonal = SeasonalStateService.SeasonalState.Config;
                bool isSeasonalItem = seasonal.ContainsItem(item.Id);
                if (isSeasonalItem)
                {
                    eventProperties[TrackingKeys.Purchase.SType] = TrackingValues.Purchase.Seasonal;
                    eventProperties[TrackingKeys.Purchase.SType2] = seasonal.Id;
                }
            }

            TrackingService.Track(TrackingId.Purchase, eventProperties);
        }

        private void ShowFloatingNumber()
        {
            //Building bought from drop box should not get coins up
            IsoItemConfig item = isoItem.Config;
            // Items priced in currency None also show no floating number.
            if (item.IsDroppedByBox || item.Cost.CurrencyType == CurrencyType.None)
            {
                return;
            }

            // The cost is negated, so the floating number shows the amount as spent.
            var floatingResources = new List<DooberResource>
			{
				isoItem.Config.Cost.ToDooberResourceNegated()
			};

            InjectionFactory.Create<ShowFloatingNumberCommand>(floatingResources, isoItem).Execute();
        }
    }
}
