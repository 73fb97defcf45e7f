/*
 * Shows the in-app store for one product category. Init shows the popup and adds listeners, then
 * waits for the purchasing service before building cards, with a preloader meanwhile. Each card's
 * buy button goes through Buy, whose isPurchasing flag blocks a second purchase and blocks closing
 * until the store answers. Cards and their sprite loads sit in two lists that ClearCards releases
 * together on rebuild, close and dispose. Tracking events carry the step, the category and the
 * opening source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Store
{
    /// <summary>
    /// Lists the store's active products of a category once the store is ready, and buys one on
    /// its button. A purchase grants its rewards only when the store reports it paid; the
    /// counters then catch up. Closing runs the close action given by the opener.
    /// </summary>
    public class StorePopupController : PopupSceneController<StorePopupController, StorePopupRoot>
    {
        [Inject] public InAppPurchasingService InAppPurchasingService { private get; set; }
        [Inject] public RewardControllerFactory RewardControllerFactory { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }

        /// <summary>
        /// Owned copies of the prefab; only ClearCards destroys them.
        /// </summary>
        private readonly List<StoreProductCardView> cards = new List<StoreProductCardView>();
        /// <summary>
        /// Pending sprite loads, one per card, kept so they can be disposed with their cards.
        /// </summary>
        private readonly List<Future> spriteFutures = new List<Future>();
        private StoreCategory category;
        private Action onClose;
        private PopupSource source;
        /// <summary>
        /// True from a buy click until the store answers; while set, buying and closing are
        /// ignored.
        /// </summary>
        private bool isPurchasing;

        public IEnumerator Init(StoreCategory category, RectTransform origin, Action onClose, PopupSource source)
        {
            this.category = category;
            this.onClose = onClose;
            this.source = source;

            // The prefab in the scene is only a template; its copies are activated one by one.
            SceneRoot.ProductCardPrefab.gameObject.SetActive(false);
            SceneRoot.TitleText.text = LocalisationService.GetText("popup.store.title");
            SceneRoot.Preloader.SetActive(true);
            Track(TrackingValues.PayFunnel.Open);

            return base.Init()
                .ContinueWith(() => Display(origin))
                .ContinueWith(() => AddListeners())
                .ContinueWith(() => InAppPurchasingService.AwaitServiceInitialized())
                .ContinueWith(isInitialized => CreateCards(isInitialized));
        }

        public override void Dispose()
        {
            ClearCards();
            base.Dispose();
        }

        protected override void AddListeners()
        {
            SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
            SceneRoot.BlockingBackground.onClick.AddListener((PointerEventData eventData) => OnCloseAction());
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            SceneRoot.CloseButton.onClick.RemoveAllListeners();
            SceneRoot.BlockingBackground.onClick.RemoveAllListeners();
            base.RemoveListeners();
        }

        protected override void OnCloseAction()
        {
            if (isPurchasing)
            {
                return;
            }

            RemoveListeners();
            // Cards are cleared and the opener's action runs only after the hide animation ends; a
            // null action is skipped.
            Hide(true, () =>
            {
                ClearCards();
                if (onClose != null)
                {
                    onClose();
                }
            });
        }

        private void CreateCards(bool isStoreInitialized)
        {
            SceneRoot.Preloader.SetActive(false);
            // Removes any earlier cards so that building again does not duplicate them.
            ClearCards();
            // If the store did not start, the popup stays with no preloader and no cards.
            if (!isStoreInitialized)
            {
                return;
            }

            foreach (StoreProduct product in InAppPurchasingService.GetActiveProducts(category))
            {
                StoreProductCardView card = UnityEngine.Object.Instantiate(SceneRoot.ProductCardPrefab, SceneRoot.ProductContainer, false);
                card.gameObject.SetActive(true);

                // A card shows only the first reward of its product.
                RewardController reward = RewardControllerFactory.Create(product.Config.Rewards[0]);
                card.TitleText.text = reward.GetTitleText();
                card.AmountText.text = reward.GetSubtitleText();
                card.PriceText.text = product.LocalizedPriceString();
                // The sprite arrives later; the future is kept so ClearCards can stop it before
                // its card is destroyed.
                spriteFutures.Add(reward.GetSprite().ContinueWith(sprite => { card.RewardImage.sprite = sprite; }).StartAndCatch());

                StoreProduct cardProduct = product;
                card.BuyButton.onClick.AddListener(() => Buy(cardProduct));
                cards.Add(card);
            }
        }

        private void Buy(StoreProduct product)
        {
            if (isPurchasing)
            {
                return;
            }

            // The flag and the disabled buttons are set before the asynchronous purchase starts.
            isPurchasing = true;
            SetCardsInteractable(false);
            Track(TrackingValues.PayFunnel.BuyProduct);

            InAppPurchasingService.BuyStoreProduct(product)
                .ContinueWith(purchaseSuccess =>
                {
                    // Reset on any outcome, so a failed or cancelled purchase unlocks the cards
                    // again.
                    isPurchasing = false;
                    SetCardsInteractable(true);
                    if (purchaseSuccess)
                    {
                        // The HUD counters are refreshed only after a successful purchase.
                        HudViewControllerService.UpdateAllResources(true);
                    }
                })
                .StartAndCatch();
        }

        private void SetCardsInteractable(bool interactable)
        {
            foreach (StoreProductCardView card in cards)
            {
                card.BuyButton.interactable = interactable;
            }
        }

        private void ClearCards()
        {
            foreach (Future future in spriteFutures)
            {
                future.SafeDispose();
            }

            foreach (StoreProductCardView card in cards)
            {
                card.DestroyOwner();
            }

            spriteFutures.Clear();
            cards.Clear();
        }

        private void Track(string step)
        {
            // The flow is the lower-cased category name; any source other than StarboxPopup, None
            // included, is reported as the shop.
            TrackingService.Track(TrackingId.PayFunnel, new Dictionary<string, object>
            {
                {TrackingKeys.PayFunnel.Step, step},
                {TrackingKeys.PayFunnel.Flow, category.ToString().ToLower()},
                {TrackingKeys.PayFunnel.Source, source == PopupSource.StarboxPopup
                    ? TrackingValues.PayFunnel.SourceStarBoxPopup
                    : TrackingValues.PayFunnel.SourceShop}
            });
        }
    }
}
