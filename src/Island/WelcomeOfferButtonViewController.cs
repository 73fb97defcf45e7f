/*
 * Controls the island button for the welcome offer. Init caches the sale state and hides the
 * button at zero scale. Activate waits until store products are attached and, if the offer is
 * still active, wires the click and runs a display chain: load the Iso reward sprite, set the
 * countdown text, schedule per-second text updates, and then scale and fade in. Refresh hides the
 * button and stops both the display chain and the countdown once the offer is no longer active. A
 * click opens the welcome offer popup with openedFromButton set to true.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    public class WelcomeOfferButtonViewController : IDisposable
    {
        /// <summary>
        /// Duration in seconds, shared by the scale tween and the fade tween.
        /// </summary>
        private const float FadeInAnimationDuration = 0.2f;
        
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public SaleStateService SaleStateService { private get; set; }
        [Inject] public RewardControllerFactory RewardControllerFactory { private get; set; }
        [Inject] public SaleConfigService SaleConfigService { private get; set; }
        [Inject] public IScheduler Scheduler { private get; set; }
        [Inject] public LocalisationService LocalisationService { private get; set; }

        private WelcomeOfferButtonView view;
        private SaleState saleState;

        /// <summary>
        /// Handle to the running display chain, disposed together with the countdown schedule.
        /// </summary>
        private Future<object> displayFuture;
        private IDisposable updateCountdownSchedule;

        public void Init(WelcomeOfferButtonView view)
        {
            this.view = view;
            // Looked up once here. The countdown and sprite lookups later read this cached state.
            saleState = GetWelcomeOfferState();

            // The button stays hidden until Activate finds the offer active.
            Hide();
        }
        
        public void Activate()
        {
            SaleConfigService.AwaitStoreProductsAttached().ContinueWith(() =>
            {
                // The check runs after the await, so an offer that ended in the meantime is not
                // shown.
                if (SaleStateService.IsWelcomeOfferActive())
                {
                    AddListeners();
                    DisplayButton();
                }
            }).StartAndCatch();
        }

        public void Dispose()
        {
            displayFuture.SafeDispose();
            updateCountdownSchedule.SafeDispose();
        }

        public void Refresh()
        {
            if (!SaleStateService.IsWelcomeOfferActive())
            {
                view.gameObject.SetActive(false);
                Dispose();
            }
        }

        private void Hide()
        {
            // X and Y are zero while Z stays 1, so FadeIn can scale the button up to 1.
            view.ScalingContainer.localScale = new Vector3(0, 0, 1f);
            view.Button.gameObject.SetActive(false);
        }

        private SaleState GetWelcomeOfferState()
        {
            return SaleStateService.GetSale("sale.welcome.tier5");
        }

        private void AddListeners()
        {
            view.Button.onClick.AddListener(() => OpenPopup());
        }

        private void DisplayButton()
        {
            view.Button.gameObject.SetActive(true);
            // The alpha starts at zero so that FadeIn begins from invisible.
            view.CanvasGroup.alpha = 0f;
            
            // The sprite loads and the text is set before the fade starts, so the button never
            // appears empty.
            displayFuture = LoadSprite().ContinueWith(() => UpdateCountdownText())
                .ContinueWith(() => ScheduleCountdownText())
                .ContinueWith(() => FadeIn())
                .StartAndCatch();
        }

        private IEnumerator FadeIn()
        {
            var sequence = DOTween.Sequence();
            sequence.Append(view.ScalingContainer.DOScale(1f, FadeInAnimationDuration).SetEase(Ease.OutBack));
            // Join runs the fade alongside the OutBack scale, which overshoots slightly before
            // settling at 1.
            sequence.Join(view.CanvasGroup.DOFade(1f, FadeInAnimationDuration));
            sequence.Play();
            return sequence.Await();
        }

        private void ScheduleCountdownText()
        {
            updateCountdownSchedule = Scheduler.ScheduleSecond(GetType().ToString(), UpdateCountdownText);
        }

        private void UpdateCountdownText()
        {
            // During the last-chance period the text shows "!" instead of the remaining time.
            if (!saleState.IsLastChance(Scheduler.UtcNow))
            {
                view.Text.text = LocalisationService.GetShortLocalizedTimeSpan(saleState.GetTimeLeft(Scheduler.UtcNow));
            }
            else
            {
                view.Text.text = "!";
            }
        }

        private void OpenPopup()
        {
            InjectionFactory.Create<OpenWelcomeOfferCommand>(true).Execute();
        }

        private IEnumerator LoadSprite()
        {
            var isoRewardController = GetIsoRewardController();
            return isoRewardController.GetSprite().ContinueWith(sprite =>
            {
                view.Item.sprite = sprite;
                return sprite;
            });
        }

        private RewardController GetIsoRewardController()
        {
            var isoRewardConfig = GetIsoRewardConfig();
            return RewardControllerFactory.Create(isoRewardConfig);
        }

        private RewardConfig GetIsoRewardConfig()
        {
            // Takes the first Iso reward of the sale's product. This is null when the product has
            // none.
            return SaleConfigService.GetSaleConfig(saleState.Id).Product.Config.Rewards.FirstOrDefault(
                reward => reward.Type == RewardType.Iso);
        }
    }
}
