/*
 * Runs the sell-confirmation popup for an island item. Init fills the texts, hides the context
 * menu and tooltips and blurs the isometric view, then displays the popup and only afterwards
 * wires the buttons. Cancelling lifts the blur, brings the tooltips back and reopens the item's
 * context menu. Selling closes the popup, floats the amounts, deselects the item and saves the
 * coin gain and the state removal together, then removes the item from the grid, its view and its
 * tooltip, updates its neighbours, tracks the income and refreshes the coin counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Sells a decoration for the given price: the coins go to the player and the item leaves the
    /// island. Closing without selling returns to the item's context menu.
    /// </summary>
    public class SellIsoItemPopupController : PopupSceneController<SellIsoItemPopupController, SellIsoItemPopupRoot>
    {
        [Inject] public IslandContextMenuController IslandContextMenuController { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
        [Inject] public BlurController BlurController { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public IsoItemStateService IsoItemStateService { private get; set; }
        [Inject] public CurrencyStateService CurrencyStateService { private get; set; }
        [Inject] public GridMap GridMap { private get; set; }
        [Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }

        /// <summary>
        /// Set by Init and read by every handler afterwards.
        /// </summary>
        private IsoItemState isoItem;
        private CostConfig price;

        public IEnumerator Init(IsoItemState isoItem, CostConfig price, RectTransform origin)
        {
            this.isoItem = isoItem;
            this.price = price;

            IslandContextMenuController.HideAll();
            IslandTooltipsController.Hide();
            BlurController.Blur(BlurCamera.Isometry, GetType());

            SceneRoot.TitleText.text = LocalisationService.GetIsoItemName(isoItem.Id);
            // The body gets the flower icon markup and the flowers of the item's current level,
            // which are the flowers selling takes away.
            SceneRoot.BodyText.text = LocalisationService.GetText("popup.sell.body",
                "icon_flowers", TextMeshProConstants.Flowers.ToFormattedString(),
                "amount", isoItem.CurrentLevelConfig().Flowers);
            SceneRoot.PriceText.text = price.Amount.ToString();

            // Listeners are added only after Display completes, so the buttons are wired only once
            // the popup is shown.
            return base.Init().ContinueWith(() => Display(origin)).ContinueWith(() => AddListeners());
        }

        protected override void AddListeners()
        {
            SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
            // The pointer event data is ignored; tapping the background closes the popup like the
            // close button does.
            SceneRoot.BlockingBackground.onClick.AddListener((PointerEventData eventData) => OnCloseAction());
            SceneRoot.SellButton.onClick.AddListener(OnSellButton);
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            // RemoveAllListeners also clears any other listener attached to these buttons.
            SceneRoot.CloseButton.onClick.RemoveAllListeners();
            SceneRoot.BlockingBackground.onClick.RemoveAllListeners();
            SceneRoot.SellButton.onClick.RemoveAllListeners();
            base.RemoveListeners();
        }

        /// <summary>
        /// Only the cancel path reopens the context menu; OnSellButton calls Close directly, so the
        /// sold item gets no menu.
        /// </summary>
        protected override void OnCloseAction()
        {
            Close();
            IslandContextMenuController.Display(isoItem);
        }

        private void Close()
        {
            RemoveListeners();
            BlurController.Unblur();
            IslandTooltipsController.Display();
            Hide();
        }

        private void OnSellButton()
        {
            // Close removes the listeners first, so a second tap on Sell cannot run this again.
            Close();

            // Two floating lines, the coin price as a gain and the flowers lost; they are spawned
            // while the item's view still exists, because the view is removed further down.
            var floatingResources = new List<DooberResource> {price.ToDooberResource(), isoItem.GetFlowersRemovedIfSold()};
            InjectionFactory.Create<ShowFloatingNumberCommand>(floatingResources, isoItem).Execute();

            // Deselection runs while the item is still on the grid and its view is still
            // registered.
            InjectionFactory.Create<DeselectionCommand>().Execute();

            // The currency gain and the removal from the saved state are applied inside one save
            // callback.
            GameStateService.Save(() =>
            {
                CurrencyStateService.AddCurrency(price);
                IsoItemStateService.Remove(isoItem);
            });

            // The grid entry, view and tooltip are removed outside the save, so the neighbour
            // update then runs against a grid without the item.
            GridMap.Remove(isoItem);
            IsoItemViewControllerService.Remove(isoItem);
            IslandTooltipsController.RemoveTooltip(isoItem);
            InjectionFactory.Create<UpdateConnectedNeighboursCommand>(isoItem, isoItem.Origin).Execute();

            TrackSale();
            // The coin counter is refreshed last, after the save has added the price.
            HudViewControllerService.GetController(ResourceType.Coin).UpdateResource(true);
        }

        private void TrackSale()
        {
            // The currency is logged in lower case, e.g. Coin becomes coin.
            TrackingService.Track(TrackingId.Income, new Dictionary<string, object>
            {
                {TrackingKeys.Purchase.ItemId, isoItem.Id},
                {TrackingKeys.Purchase.Currency, price.CurrencyType.ToString().ToLower()},
                {TrackingKeys.Purchase.Qty, price.Amount}
            });
        }
    }
}
