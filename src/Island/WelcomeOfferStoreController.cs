/*
 * Drives the welcome offer store popup. Init pairs each card view with a reward, fills the price,
 * discount and buy texts, hooks up the buttons and starts a countdown refresh every second. The
 * caller runs the enumerator from AwaitPurchaseOrClose, which completes with true after a
 * successful purchase and with false when the close button is pressed. A purchase blocks the
 * screen with an additively loaded blocking layer, buys the sale's store product and removes the
 * layer again whatever the result. Dispose releases every card controller and the countdown
 * subscription.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Shared;

namespace Alsanor.Adv5.Island
{
    using Coroutines = Alsanor.Coroutines.Coroutines;

    public class WelcomeOfferStoreController : WelcomeOfferBaseController, IDisposable
    {
        #region Serialized fields

        private readonly WelcomeOfferStoreView view;

        #endregion

        #region Private fields

        /// <summary>
        /// One controller per card view, in the same order as view.Cards and the rewards list.
        /// </summary>
        private List<WelcomeOfferCardController> cards;
        private SaleConfig saleConfig;
        private SaleState saleState;
        /// <summary>
        /// Handle returned by the scheduler for the per-second countdown; Dispose releases it.
        /// </summary>
        private IDisposable updateCountdownTextHandle;
        private WaitForCompletion<bool> waitForCompletion;

        #endregion

        #region Constructors

        public WelcomeOfferStoreController(WelcomeOfferStoreView view) : base(view.Animator, view.gameObject, view.AnimationEventDispatcher)
        {
            this.view = view;
        }

        #endregion

        #region Injected properties

        [Inject] public LocalisationService LocalisationService { private get; set; }
        [Inject] public IScheduler Scheduler { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public InAppPurchasingService InAppPurchasingService { private get; set; }
        [Inject] public SaleStateService SaleStateService { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }
        [Inject] public SceneLoader SceneLoader { private get; set; }

        #endregion

        #region Public methods

        public void Init(SaleConfig config, List<RewardController> rewards)
        {
            // Cards are matched to rewards by index in InitCards, so both lists must have the same
            // length.
            Assert.That(rewards.Count == view.Cards.Count, "WelcomeOffer config has incorrect number of rewards");
            saleConfig = config;
            // The sale state must be in place before InitText, because the countdown reads its
            // time left.
            saleState = SaleStateService.GetSale(saleConfig.Id);
            InitCards(rewards);
            InitText();
            AddListeners();
        }

        public void Dispose()
        {
            foreach (WelcomeOfferCardController card in cards)
            {
                card.SafeDispose();
            }

            updateCountdownTextHandle.SafeDispose();
        }

        #endregion

        #region Button logic

        public IEnumerator<bool> AwaitPurchaseOrClose()
        {
            waitForCompletion = new WaitForCompletion<bool>();
            return waitForCompletion.Await();
        }

        #endregion

        #region Private methods

        #region Setup controllers

        private void InitCards(List<RewardController> rewards)
        {
            cards = new List<WelcomeOfferCardController>();

            for (int i = 0; i < view.Cards.Count; i++)
            {
                WelcomeOfferCardView cardView = view.Cards[i];
                WelcomeOfferCardController cardController = CreateCardController(cardView, rewards[i]);
                cards.Add(cardController);
            }
        }

        private WelcomeOfferCardController CreateCardController(WelcomeOfferCardView cardView,
            RewardController reward)
        {
            // Created through the injection factory so that the card's localisation and config
            // services are set before its Init uses them.
            WelcomeOfferCardController controller = InjectionFactory.Create<WelcomeOfferCardController>(cardView);
            controller.Init(reward);

            return controller;
        }

        #endregion

        #region Init UI

        private void InitText()
        {
            // Called once here so the countdown appears right away, before the first scheduled
            // tick.
            UpdateCountdownText();
            InitOriginalPriceText();
            InitDiscountText();
            InitBuyButtonText();
        }
        
        private void InitOriginalPriceText()
        {
            view.OriginalPriceText.text = saleConfig.GetOriginalPrice().GetLocalisedPrice(saleConfig.Product.IsoCurrencyCode());
        }

        private void InitDiscountText()
        {
            view.DiscountText.text = LocalisationService.GetText(
                "popup.welcome_offer.store.discount",
                DiscountParameterLocaId, saleConfig.Discount
            );
        }

        private void InitBuyButtonText()
        {
            view.BuyButtonText.text = LocalisationService.GetText(
                "popup.welcome_offer.store.buy_button",
                PriceParameterLocaId, saleConfig.Product.LocalizedPriceString()
            );
        }

        private void AddListeners()
        {
            view.BuyButton.onClick.AddListener(OnBuy);
            view.CloseButton.onClick.AddListener(OnClose);
            
            // The type name serves as the scheduled entry's identifier, and the handle is kept so
            // that Dispose can release it.
            updateCountdownTextHandle = Scheduler.ScheduleSecond(GetType().ToString(), UpdateCountdownText);
        }

        private void UpdateCountdownText()
        {
            // Shows the time left while the sale is active and the time-up text after it ends, so
            // the label switches by itself at expiry on the next tick.
            if (saleState.IsActive(Scheduler.UtcNow))
            {
                view.CountdownText.text = LocalisationService.GetText(
                    "popup.sale.timelimited",
                    TimeLeftParameterLocaId, LocalisationService.GetShortLocalizedTimeSpan(saleState.GetTimeLeft(Scheduler.UtcNow))
                );
            }
            else
            {
                view.CountdownText.text = LocalisationService.GetText("popup.sale.time_up");
            }
        }
        #endregion

        #endregion

        #region Button logic

        private void OnBuy()
        {
            IHudViewController energyHudController = HudViewControllerService.GetController(ResourceType.Energy);
            // The energy HUD is held still for the purchase and is resumed in this method only
            // when the purchase fails.
            energyHudController.PreventUpdate();

            // Disabled so that a second tap cannot start another purchase while this one is
            // pending; it is re-enabled only if the purchase fails.
            view.BuyButton.interactable = false;
            
            BlockScreen()
                .ContinueWith(() => InAppPurchasingService.BuyStoreProduct(saleConfig.Product))
                .ContinueWith(purchaseSuccess =>
                {
                    if (purchaseSuccess)
                    {
                        waitForCompletion.Complete(true);
                    }
                    else
                    {
                        view.BuyButton.interactable = true;
                        energyHudController.ContinueUpdate();
                    }

                    UnblockScreen();
                    return Coroutines.Yield(purchaseSuccess);
                })
                .StartAndCatch();
        }

        private void OnClose()
        {
            waitForCompletion.Complete(false);
        }
        
        private System.Collections.IEnumerator BlockScreen()
        {
            // Loads the blocking layer scene additively, so the current scene stays loaded beneath
            // it while input is blocked.
            return SceneLoader.Load<BlockingLayerController>(typeof(BlockingLayerRoot), LoadSceneMode.Additive, false);
        }

        private void UnblockScreen()
        {
            var controller = (BlockingLayerController)SceneLoader.GetLoadedController(typeof(BlockingLayerController));
            // There is nothing to close when the blocking layer is not loaded.
            if (controller != null)
            {
                controller.Close();
            }
        }
        #endregion
    }
    
    public class WelcomeOfferStoreView : MonoBehaviour
    {
        #region Serialized fields

        public AnimationEventDispatcher AnimationEventDispatcher;
        public Animator Animator;
        public List<WelcomeOfferCardView> Cards;
        public TextMeshProUGUI CountdownText;
        public TextMeshProUGUI DiscountText;
        public TextMeshProUGUI OriginalPriceText;
        public Button BuyButton;
        public TextMeshProUGUI BuyButtonText;
        public Button CloseButton;

        #endregion
    }
}
