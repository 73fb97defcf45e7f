/*
 * Runs the nag popup for a sale. Init stores the sale config, fetches its state, starts loading
 * the reward sprite, fills every text and wires the two buttons. Showing and hiding come from the
 * base class coroutines. The outcome is read by running the enumerator from AwaitClose, which the
 * show-again button completes with true and the close button with false. AwaitClose must be called
 * before either button is clicked, because the handlers complete the object it creates. Dispose
 * releases only the sprite load.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    using Coroutines = Alsanor.Coroutines.Coroutines;

    public class WelcomeOfferNagController : WelcomeOfferBaseController, IDisposable
    {
        #region Serialized fields

        private readonly WelcomeOfferNagView view;

        #endregion

        #region Private fields

        /// <summary>
        /// Kept so that Dispose can release the sprite-loading chain started in Init.
        /// </summary>
        private Future<object> loadSpriteFuture;
        /// <summary>
        /// Created anew by each AwaitClose call; the button handlers complete whichever instance is
        /// current.
        /// </summary>
        private WaitForCompletion<bool> waitForComplete;
        private SaleConfig saleConfig;
        private SaleState saleState;

        #endregion

        #region Constructors

        public WelcomeOfferNagController(WelcomeOfferNagView view) : base(view.Animator, view.gameObject, view.AnimationEventDispatcher)
        {
            this.view = view;
        }

        #endregion

        #region Injected properties

        [Inject] public LocalisationService LocalisationService { private get; set; }
        [Inject] public SaleStateService SaleStateService { private get; set; }
        [Inject] public IScheduler Scheduler { private get; set; }

        #endregion

        #region Public methods

        public void Init(SaleConfig saleConfig, RewardController reward)
        {
            this.saleConfig = saleConfig;
            // The sale state must be fetched before InitText, because the close button's label
            // depends on whether the sale is still active.
            saleState = SaleStateService.GetSale(this.saleConfig.Id);

            LoadSprite(reward);
            InitText();
            AddListeners();
        }

        public void Dispose()
        {
            loadSpriteFuture.SafeDispose();
        }

        #endregion

        #region Init UI

        private void InitText()
        {
            InitPriceText();
            InitOriginalPriceText();
            InitDiscountText();
            InitShowAgainText();
            InitCloseText();
            InitDescriptionText();
            InitTitleText();
        }

        private void AddListeners()
        {
            view.ShowAgainButton.onClick.AddListener(OnShowAgain);
            view.CloseButton.onClick.AddListener(OnClose);
        }

        #region Load sprite

        private void LoadSprite(RewardController reward)
        {
            // Waits for the reward's sprite and then shows it with its aspect ratio preserved; no
            // preloader is toggled here.
            loadSpriteFuture = Coroutines.ContinueWith(Coroutines.ContinueWith(Coroutines.Empty(), () => reward.GetSprite(null)), sprite =>
            {
                view.ItemImage.preserveAspect = true;
                view.ItemImage.sprite = sprite;
            }).StartAndCatch();
        }

        #endregion

        #endregion

        #region Button logic

        public IEnumerator<bool> AwaitClose()
        {
            // Each call replaces the completion object, so a button press finishes only the last
            // enumerator returned.
            waitForComplete = new WaitForCompletion<bool>();
            return waitForComplete.Await();
        }

        private void OnShowAgain()
        {
            waitForComplete.Complete(true);
        }

        private void OnClose()
        {
            waitForComplete.Complete(false);
        }

        #endregion

        #region Texts

        private void InitPriceText()
        {
            // The price comes from the store product's localized string. The original price below
            // is formatted with the same product's ISO currency code, so both texts use one
            // currency.
            view.PriceText.text = saleConfig.Product.LocalizedPriceString();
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

        private void InitShowAgainText()
        {
            view.ShowAgainButtonText.text = LocalisationService.GetText(
                "popup.sale.nag.show_button",
                PriceParameterLocaId, saleConfig.Product.LocalizedPriceString()
            );
        }

        private void InitCloseText()
        {
            // While the sale is running the close button offers the later text, and once it has
            // ended it shows the never text. The check runs only once, in Init, against the
            // scheduler's current UTC time, and is not repeated while the popup stays open.
            if (saleState.IsActive(Scheduler.UtcNow))
            {
                view.CloseButtonText.text = LocalisationService.GetText("popup.sale.nag.later_button");
            }
            else
            {
                view.CloseButtonText.text = LocalisationService.GetText("popup.sale.nag.never_button");
            }
        }

        private void InitDescriptionText()
        {
            view.DescriptionText.text = LocalisationService.GetText("popup.sale.nag.desc");
        }

        private void InitTitleText()
        {
            view.TitleText.text = LocalisationService.GetText("popup.sale.nag.title");
        }

        #endregion
    }
    
    public class WelcomeOfferNagView : MonoBehaviour
    {
        #region Serialized fields

        public AnimationEventDispatcher AnimationEventDispatcher;
        public Animator Animator;
        public Image ItemImage;
        public Button CloseButton;
        public TextMeshProUGUI CloseButtonText;
        public Button ShowAgainButton;
        public TextMeshProUGUI ShowAgainButtonText;
        public TextMeshProUGUI DiscountText;
        public TextMeshProUGUI OriginalPriceText;
        public TextMeshProUGUI PriceText;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI DescriptionText;

        #endregion
    }
}
