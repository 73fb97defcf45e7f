/*
 * Init records the item and the region config at its origin, hides the island bubbles, blurs the
 * iso view and fills the texts before showing the popup from the origin rect. OnCloseAction undoes
 * the hiding and blurring. The unlock path checks stars and prices the diamond share. It then
 * either opens the out-of-currency popup or closes, deselects, pays, tracks, removes the region
 * and refreshes both HUD counters.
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
    /// Unlocks a region once the player has its stars: it costs the region's compasses, and
    /// compasses the player lacks are paid for in diamonds. Short of diamonds, the
    /// out-of-currency popup opens instead. Unlocking clears the clouds, the subregions they
    /// freed and brings new obstacles.
    /// </summary>
    public class RegionUnlockPopupController : PopupSceneController<RegionUnlockPopupController, RegionUnlockPopupRoot>
    {
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
        [Inject] public BlurController BlurController { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public CurrencyStateService CurrencyStateService { private get; set; }
        [Inject] public RegionConfigService RegionConfigService { private get; set; }
        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }

        private IsoItemState isoItem;
        private RegionConfig regionConfig;

        public IEnumerator Init(IsoItemState isoItem, RectTransform origin)
        {
            this.isoItem = isoItem;
            regionConfig = RegionConfigService.ConfigAt(isoItem.Origin);

            IslandTooltipsController.Hide();
            BlurController.Blur(BlurCamera.Isometry, GetType());

            SceneRoot.TitleText.text = LocalisationService.GetText("iso.context.region_ready_title");
            // The shown amount is capped at the requirement, so 40 stars for a 30-star region
            // reads 30 of 30.
            SceneRoot.StarsText.text = LocalisationService.GetText("iso.context.region_requirements_stars",
                "amount", Mathf.Min(regionConfig.RequiredStars, SceneStateService.TotalStars),
                "stars_needed", regionConfig.RequiredStars,
                "icon_stars", TextMeshProConstants.Stars.ToFormattedString());
            // Shows the item's cost, which the unlock treats as the compass cost; the diamond
            // share is not shown.
            SceneRoot.PriceText.text = isoItem.Config.Cost.Amount.ToString();
            // The star total is read once here, so OnUnlockButton checks it again.
            SceneRoot.UnlockButton.interactable = HasEnoughStars();

            return base.Init().ContinueWith(() => Display(origin)).ContinueWith(() => AddListeners());
        }

        protected override void AddListeners()
        {
            SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
            SceneRoot.BlockingBackground.onClick.AddListener((PointerEventData eventData) => OnCloseAction());
            SceneRoot.UnlockButton.onClick.AddListener(OnUnlockButton);
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            SceneRoot.CloseButton.onClick.RemoveAllListeners();
            SceneRoot.BlockingBackground.onClick.RemoveAllListeners();
            SceneRoot.UnlockButton.onClick.RemoveAllListeners();
            base.RemoveListeners();
        }

        protected override void OnCloseAction()
        {
            // Listeners are dropped first so no further taps reach the popup while it hides.
            RemoveListeners();
            BlurController.Unblur();
            IslandTooltipsController.Display();
            Hide();
        }

        private bool HasEnoughStars()
        {
            return SceneStateService.TotalStars >= regionConfig.RequiredStars;
        }

        private void OnUnlockButton()
        {
            if (!HasEnoughStars())
            {
                return;
            }

            CostConfig compasses = isoItem.Config.Cost;
            // The service's figure is floored at 0, so the diamond share used for CanBuy, payment
            // and tracking is never negative.
            var diamonds = new CostConfig
            {
                CurrencyType = CurrencyType.Diamonds,
                Amount = Mathf.Max(0, CurrencyStateService.GetRegionUnlockDiamondCost(compasses))
            };

            if (!CurrencyStateService.CanBuy(diamonds))
            {
                // Opens the popup for the missing diamonds, anchored at the unlock button; this
                // popup stays open with its listeners attached.
                InjectionFactory.Create<OutOfCurrency.OpenOutOfCurrencyPopupCommand>(
                    CurrencyStateService.GetMissingCurrency(diamonds),
                    SceneRoot.UnlockButton.GetComponent<RectTransform>(),
                    TrackingValues.Source.Event.RegionUnlock, null).Execute();
                return;
            }

            // Closing first removes the listeners, so the unlock button cannot start a second
            // unlock.
            OnCloseAction();
            InjectionFactory.Create<DeselectionCommand>().Execute();

            // Only the payment runs inside the save call; tracking, region removal and the HUD
            // refresh follow it.
            GameStateService.Save(() => Pay(compasses, diamonds));
            TrackPurchase(compasses, diamonds);
            InjectionFactory.Create<RemoveRegionCommand>(isoItem).Execute();

            HudViewControllerService.GetController(ResourceType.Compass).UpdateResource(true);
            HudViewControllerService.GetController(ResourceType.Diamond).UpdateResource(true);
        }

        /// <summary>
        /// The compasses the player has are used up first; the diamonds cover the rest.
        /// </summary>
        private void Pay(CostConfig compasses, CostConfig diamonds)
        {
            // With a cost of 5 compasses and 3 owned, 3 are removed; with 8 owned, 5 are removed.
            // The diamond share from OnUnlockButton is removed either way.
            int ownedCompasses = CurrencyStateService.GetUsersAmountOfType(CurrencyType.Compasses);
            CurrencyStateService.RemoveCurrency(new CostConfig
            {
                CurrencyType = CurrencyType.Compasses,
                Amount = Mathf.Min(ownedCompasses, compasses.Amount)
            });
            CurrencyStateService.RemoveCurrency(diamonds);
        }

        private void TrackPurchase(CostConfig compasses, CostConfig diamonds)
        {
            // Reports a single currency: diamonds whenever any were paid, even if compasses were
            // spent too, otherwise the full compass cost.
            CostConfig paid = diamonds.Amount > 0 ? diamonds : compasses;
            TrackingService.Track(TrackingId.Purchase, new Dictionary<string, object>
            {
                {TrackingKeys.Purchase.IType, TrackingValues.Purchase.Area},
                {TrackingKeys.Purchase.ItemId, isoItem.Id},
                {TrackingKeys.Purchase.Source, TrackingValues.Source.Iso},
                {TrackingKeys.Purchase.Currency, paid.CurrencyType.ToString().ToLower()},
                {TrackingKeys.Purchase.Qty, paid.Amount}
            });
        }
    }
}
