/*
 * Runs the popup shown when a currency runs short. Init stores the request and fills the title and
 * body from keys built from the currency name. It logs the pay funnel's open step, then chains the
 * base setup, the display from origin and the listeners. Closing by button or background and
 * choosing get more both take the listeners off first, so a second tap does nothing. Closing hands
 * the cancel action to Hide, while get more hides and then loads the store, passing on the same
 * cancel action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Store;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.OutOfCurrency
{
    /// <summary>
    /// Shows the missing amount of a currency. "Get more" opens the store for that currency
    /// (compasses are bought as diamonds); closing without it runs the cancel action.
    /// </summary>
    public class OutOfCurrencyPopupController : PopupSceneController<OutOfCurrencyPopupController, OutOfCurrencyPopupRoot>
    {
        private CostConfig missingCurrency;
        private string source;
        private Action onCancelAction;
        /// <summary>
        /// Kept for the store, which opens from the same point.
        /// </summary>
        private RectTransform origin;

        public IEnumerator Init(CostConfig missingCurrency, RectTransform origin, string source, Action onCancelAction)
        {
            this.missingCurrency = missingCurrency;
            this.origin = origin;
            this.source = source;
            this.onCancelAction = onCancelAction;

            // The currency name is part of each text key, so every currency needs its own title
            // and body entries. The body gets the missing amount as its amount parameter.
            string currency = missingCurrency.CurrencyType.AsString();
            SceneRoot.TitleText.text = LocalisationService.GetText("popup.out_of_currency." + currency + ".title");
            SceneRoot.BodyText.text = LocalisationService.GetText("popup.out_of_currency." + currency + ".body",
                "amount", missingCurrency.Amount);
            SceneRoot.GetMoreButtonText.text = LocalisationService.GetText("popup.out_of_currency.get_more_button");

            TrackingService.Track(TrackingId.PayFunnel, new Dictionary<string, object>
            {
                {TrackingKeys.PayFunnel.Step, TrackingValues.PayFunnel.Open},
                {TrackingKeys.PayFunnel.Source, source},
                {TrackingKeys.PayFunnel.Item, currency}
            });

            // Listeners are added only after the display step, so no tap acts on the popup before
            // it is shown.
            return base.Init().ContinueWith(() => Display(origin)).ContinueWith(() => AddListeners());
        }

        protected override void AddListeners()
        {
            SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
            SceneRoot.BlockingBackground.onClick.AddListener((PointerEventData eventData) => OnCloseAction());
            SceneRoot.GetMoreButton.onClick.AddListener(OnGetMoreButton);
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            SceneRoot.CloseButton.onClick.RemoveAllListeners();
            SceneRoot.BlockingBackground.onClick.RemoveAllListeners();
            SceneRoot.GetMoreButton.onClick.RemoveAllListeners();
            base.RemoveListeners();
        }

        protected override void OnCloseAction()
        {
            RemoveListeners();
            Hide(true, onCancelAction);
        }

        private void OnGetMoreButton()
        {
            RemoveListeners();
            // Any currency other than coins, compasses included, opens the diamond tab.
            StoreCategory category = missingCurrency.CurrencyType == CurrencyType.Coins ? StoreCategory.Coins : StoreCategory.Diamonds;
            Hide(true, () => PopupLoader.Load<StorePopupRoot, StorePopupController>(LoadSceneMode.Additive, true,
                controller => controller.Init(category, origin, onCancelAction, PopupSource.None)));
        }
    }
}
