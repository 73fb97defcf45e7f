/*
 * Runs the welcome offer popup as one coroutine chain that ends only when the popup closes. Init
 * loads the sale config, builds reward controllers, hides the side UI, creates the store and nag
 * sub-controllers over the root's views, records the sale as shown and displays the popup. The
 * store screen then runs: a purchase hides the popup and claims the rewards, while declining shows
 * a nag screen that either restarts the store flow or closes. Input is turned off during every
 * transition and back on only while a screen waits for the player, and store opens and purchases
 * are reported to tracking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.UnityFramework;

namespace Alsanor.Adv5.Island
{

    public class WelcomeOfferPopupController : PopupSceneController<WelcomeOfferPopupController, WelcomeOfferPopupRoot>
    {

        private WelcomeOfferStoreController welcomeStoreController;
        private WelcomeOfferNagController welcomeNagController;

        private List<RewardController> rewards;
        private SaleConfig saleConfig;
        /// <summary>
        /// Computed before the sale is marked as shown and reported with every tracking event.
        /// </summary>
        private bool isFirstTimeOpening;
        /// <summary>
        /// Used only to choose the tracking source.
        /// </summary>
        private bool openedFromButton;
        /// <summary>
        /// Once the nag screen has shown, the tracking source for later opens and purchases
        /// changes.
        /// </summary>
        private bool seenNagScreen;

        [Inject] public IslandUIController IslandUIController { private get;  set; }
        [Inject] public SaleConfigService SaleConfigService { private get; set; }
        [Inject] public SaleStateService SaleStateService { private get; set; }
        [Inject] public RewardControllerFactory RewardControllerFactory { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public BlurController BlurController { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }

        /// <summary>
        /// The order matters: rewards read saleConfig, the sub-controllers need the rewards, and
        /// the first-opening check reads saleConfig.Id. The returned enumerator finishes only when
        /// the whole store and nag flow ends, so a caller can await the close.
        /// </summary>
        public IEnumerator InitAndAwaitClose(RectTransform origin, bool openedFromButton)
        {
           this.openedFromButton = openedFromButton;
           
            return base.Init()
                       .ContinueWith(() => InitConfigs())
                       .ContinueWith(() => InitRewards())
                       .ContinueWith(() => IslandUIController.HideSideUI())
                       .ContinueWith(() => InitSubControllers())
                       .ContinueWith(() => UpdateSaleState())
                       .ContinueWith(() => Display(origin))
                       .ContinueWith(() => BeginFlowFromStore());
        }

        /// <summary>
        /// Closes through the same path as the flow's own endings.
        /// </summary>
        protected override void OnCloseAction()
        {
           HideAndAwait().StartAndCatch();
        }

        public override void Dispose()
        {
            welcomeStoreController.SafeDispose();
            base.Dispose();
        }

        protected override IEnumerator Display(RectTransform origin)
        {
            IslandTooltipsController.Hide();
            // The blur finishes before the base display runs, and input stays off until the store
            // screen has been shown.
            return BlurController.BlurAndAwait(BlurCamera.Isometry, GetType())
                                 .ContinueWith(() => SetInputActive(false))
                                 .ContinueWith(() => base.Display(origin));
        }

        private void UpdateSaleState()
        {
            // Checked before the sale is marked as shown below.
            isFirstTimeOpening = IsFirstTimeOpening();
            GameStateService.Save(() => SaleStateService.SetSaleShown("sale.welcome.tier5"));
        }

        /// <summary>
        /// Each store pass tracks an open, including passes restarted from the nag screen, which
        /// then report the DontLeave source. The bool from AwaitPurchaseOrClose chooses the branch
        /// in HandleStoreScreenResult.
        /// </summary>
        private IEnumerator<bool> BeginFlowFromStore()
        {
            TrackOpen();

            return welcomeStoreController.Display()
                                         .ContinueWith(() => SetInputActive(true))
                                         .ContinueWith(() => welcomeStoreController.AwaitPurchaseOrClose())
                                         .ContinueWith(purchaseSuccess => HandleStoreScreenResult(purchaseSuccess));
        }

        private void InitConfigs()
        {
            saleConfig = GetSaleConfig();
        }
 
        private void InitRewards()
        {
            rewards = new List<RewardController>();
            foreach (var rewardConfig in saleConfig.Product.Config.Rewards)
            {
                rewards.Add(RewardControllerFactory.Create(rewardConfig));
            }
        }

        private SaleConfig GetSaleConfig()
        {
            // Picks the first config with this Id, or null when none matches.
            return SaleConfigService.Configs.FirstOrDefault(c => c.Id == "sale.welcome.tier5");
        }

        private void InitSubControllers()
        {
            InitStoreController();
            InitNagController();
        }

        private void InitStoreController()
        {
            welcomeStoreController = InjectionFactory.Create<WelcomeOfferStoreController>(SceneRoot.StoreView);
            welcomeStoreController.Init(saleConfig, rewards);
        }

        private void InitNagController()
        {
            welcomeNagController = InjectionFactory.Create<WelcomeOfferNagController>(SceneRoot.NagView);
            // The nag screen gets only the first reward of type Iso, or null when there is none.
            welcomeNagController.Init(saleConfig, rewards.FirstOrDefault(reward => reward.Config.Type == RewardType.Iso));
        }

        private IEnumerator<bool> HandleStoreScreenResult(bool purchaseSuccess)
        {
            // On purchase the popup hides before the rewards are claimed.
            if (purchaseSuccess)
            {
                TrackBuy();

                return Coroutines.Coroutines.Empty()
                                .ContinueWith(() => SetInputActive(false))
                                .ContinueWith(() => IslandUIController.RefreshSales())
                                .ContinueWith(() => HideAndAwait())
                                .ContinueWith(() => ClaimRewards());
            }

            // When the store closes without a purchase, the nag screen replaces it and its result
            // decides what happens next.
            return Coroutines.Coroutines.Empty()
                            .ContinueWith(() => SetInputActive(false))
                            .ContinueWith(() => welcomeStoreController.Hide())
                            .ContinueWith(() => DisplayNagScreen())
                            .ContinueWith(() => SetInputActive(true))
                            .ContinueWith(() => AwaitNagScreenResult())
                            .ContinueWith(showOfferAgain => HandleNagScreenResult(showOfferAgain));
        }

        protected override IEnumerator HideAndAwait()
        {
            Dispose();
            BlurController.Unblur();
            IslandTooltipsController.Display();

            return base.HideAndAwait()
                .ContinueWith(() =>
                              {
                                  InjectionFactory.Create<ShowIslandSideUICommand>().Execute();
                              });
        }

        private IEnumerator<bool> HandleNagScreenResult(bool showOfferAgain)
        {
            // True restarts the store flow, which may lead here again; false refreshes sales,
            // hides the popup and yields false.
            return Coroutines.Coroutines.Empty()
                                        .ContinueWith(() => SetInputActive(false))
                                        .ContinueWith(() => welcomeNagController.Hide())
                                        .ContinueWith(() => showOfferAgain
                                                                ? BeginFlowFromStore()
                                                                : Coroutines.Coroutines.Empty()
                                                                    .ContinueWith(() => IslandUIController.RefreshSales())
                                                                    .ContinueWith(() => HideAndAwait()
                                                                                  .ContinueWith(() => false)));
        }

        private IEnumerator DisplayNagScreen()
        {
            // Set before displaying, so every later tracking event reports DontLeave.
            seenNagScreen = true;
            return welcomeNagController.Display();
        }

        private IEnumerator<bool> AwaitNagScreenResult()
        {
            return welcomeNagController.AwaitClose();
        }

        private IEnumerator<bool> ClaimRewards()
        {
            // Claims the rewards at the popup canvas's sorting order and finishes with false, the
            // same final value as the nag screen's close path.
            return InjectionFactory.Create<ClaimRewardsCommand>(rewards, SceneRoot.Canvas.sortingOrder)
                                   .Execute()
                                   .ContinueWith(() => Coroutines.Coroutines.Yield(false));
        }

        private void SetInputActive(bool active)
        {
            // Only interactable changes; the canvas group's alpha and raycast blocking are left
            // untouched.
            SceneRoot.RootCanvasGroup.interactable = active;
        }

        private bool IsFirstTimeOpening()
        {
            // A NextReminderTime of DateTime.MinValue counts as never opened before.
            return SaleStateService.GetSale(saleConfig.Id).NextReminderTime == DateTime.MinValue;
        }

        private void TrackOpen()
        {
            var trackingParameters = GetTrackingParameters();
            trackingParameters.Add(TrackingKeys.PayFunnel.Step, TrackingValues.PayFunnel.Open);
            TrackingService.Track(TrackingId.PayFunnel, trackingParameters);
        }

        private void TrackBuy()
        {
            var trackingParameters = GetTrackingParameters();
            trackingParameters.Add(TrackingKeys.PayFunnel.Step, TrackingValues.PayFunnel.BuyProduct);
            TrackingService.Track(TrackingId.PayFunnel, trackingParameters);
        }

        private Dictionary<string, object> GetTrackingParameters()
        {
            SaleState saleState = SaleStateService.GetSale(saleConfig.Id);
            Dictionary<string, object> trackingParameters = new Dictionary<string, object>();
            trackingParameters.Add(TrackingKeys.Purchase.SType, saleConfig.Id);
            trackingParameters.Add(TrackingKeys.Purchase.Source, GetTrackingSource());
            trackingParameters.Add(TrackingKeys.PayFunnel.Item, saleConfig.Product.Config.Id);
            trackingParameters.Add(TrackingKeys.Payment.PriceInUSD, saleConfig.Product.Config.USDPrice);
            // Time left is truncated to whole seconds, e.g. 90.7 seconds is reported as 90.
            trackingParameters.Add(TrackingKeys.PayFunnel.TimeL, (int)saleState.GetTimeLeft(Scheduler.UtcNow).TotalSeconds);
            trackingParameters.Add(TrackingKeys.Purchase.E1, isFirstTimeOpening);
            // Reports 0 while the sale is active and 1 otherwise.
            trackingParameters.Add(TrackingKeys.Purchase.E2, saleState.IsActive(Scheduler.UtcNow) ? 0 : 1);
            return trackingParameters;
        }

        private string GetTrackingSource()
        {
            // The nag screen outranks the button: once it has been seen the source is DontLeave,
            // whether or not the popup was opened from the button.
            return seenNagScreen
                ? TrackingValues.PayFunnel.DontLeave
                : openedFromButton
                    ? TrackingValues.PayFunnel.Map
                    : TrackingValues.PayFunnel.Popup;
        }

    }
}
