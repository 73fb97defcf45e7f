/*
 * HUD button for the seasonal event. On registration it starts transparent and sets up the
 * notification badge, the animators and the click handler, then runs DownloadSeasonAndRefresh.
 * During an active season, that routine schedules a per-second timer and a refresh when the time
 * runs out. It then hides the button, downloads the seasonal assets, updates progress and shows
 * the button again. Without an active season it hides and deactivates the button and schedules a
 * refresh for the next season's start. A click hides the HUD and side UI and opens the seasonal
 * popup.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    public class SeasonalButtonViewController : HudViewController
    {
        [Inject]
        public SeasonalStateService SeasonalStateService { private get; set; }

        [Inject]
        public SeasonalConfigService SeasonalConfigService { private get; set; }

        [Inject]
        public IScheduler Scheduler { private get; set; }

        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        [Inject]
        public SeasonalSpriteRegistry SeasonalSpriteRegistry { private get; set; }

        [Inject]
        public PopupLoader PopupLoader { private get; set; }

        [Inject]
        public IslandUIController IslandUIController { private get; set; }

        [Inject]
        public HudController HudController { private get; set; }

        private SeasonalButtonView view
        {
            get { return hudView as SeasonalButtonView; }
        }

        /// <summary>
        /// The animator parameter hash is computed once per instance. UpdateProgress sets it so the
        /// icon's checked look follows whether the reward is held.
        /// </summary>
        private readonly int IsCheckedParameter = Animator.StringToHash("IsChecked");
        private readonly string CheckedStateName = "Checked";
        private readonly string HiddenStateName = "hidden";
        
        private NotificationBadgeViewController notificationBadgeViewController;

        public override void Init()
        {
        }

        public override void OnRegistered(ResourceHudView hudView, HudGroupType groupType)
        {
            base.OnRegistered(hudView, groupType);

            view.CanvasGroup.alpha = 0f;
            
            InitNotificationBadgeViewController();
            InitAnimator();
            InitButtonListener();
            
            DownloadSeasonAndRefresh().StartAndCatch();
        }

        public override void Dispose()
        {
            RemoveButtonListeners();
            DisposeScheduledActions();
            loadingFuture.SafeDispose();
            base.Dispose();
        }

        public void InitAnimator()
        {
            // With an active season whose reward is already held, the icon is put straight into
            // the Checked state.
            if (SeasonalStateService.IsSeasonalActive && SeasonalStateService.SeasonalState.HasReward())
            {
                view.IconAnimator.SetAnimationState(CheckedStateName);
            }

            // The button animator starts in its not-visible state; ShowButton sets it later.
            view.ButtonAnimator.SetBool(IslandUIController.VisibleParameter, false);
        }

        public void UpdateProgress()
        {
            // Progress is skipped while the button object is inactive. DownloadSeasonAndRefresh
            // activates the object before its chain calls this again.
            if (!view.gameObject.activeSelf)
            {
                return;
            }

            var state = SeasonalStateService.SeasonalState;

            // Shows collected against needed currency; for example, 12 collected of 40 needed
            // fills amount 12 and items_needed 40.
            view.AmountText.text = LocalisationService.GetText("iso.bottom_ui.seasonal.button",
                "amount", state.CollectedCurrency,
                "items_needed", state.Config.CurrencyNeeded);

            var isComplete = state.IsComplete();
            var hasReward = state.HasReward();
            // The badge appears only when the season is complete and the reward is not yet held.
            // It is hidden in every other combination.
            if (isComplete && !hasReward)
            {
                notificationBadgeViewController.DisplayNotification(true);
            }
            else
            {
                notificationBadgeViewController.Hide(true);
            }

            view.IconAnimator.SetBool(IsCheckedParameter, hasReward);
        }

        private void InitButtonListener()
        {
            view.Button.onClick.AddListener(ShowSeasonalPopup);
        }

        private void ShowSeasonalPopup()
        {
            HudController.Hide();
            InjectionFactory.Create<HideIslandSideUICommand>().Execute();

            var state = SeasonalStateService.SeasonalState;

            // Notification mode is used when a reward is waiting, or when NotificationShown still
            // holds the default DateTime. Otherwise the popup opens in overview mode.
            if (state.IsComplete() && !state.HasReward())
            {
                PopupLoader.Load<SeasonalSetPopupRoot, SeasonalSetPopupController>(LoadSceneMode.Additive, true,
                    controller => controller.InitWithNotification(view.ButtonTransform));
            }
            else if (state.NotificationShown == default(DateTime))
            {
                PopupLoader.Load<SeasonalSetPopupRoot, SeasonalSetPopupController>(LoadSceneMode.Additive, true,
                    controller => controller.InitWithNotification(view.ButtonTransform));
            } else
            {
                PopupLoader.Load<SeasonalSetPopupRoot, SeasonalSetPopupController>(LoadSceneMode.Additive, true,
                    controller => controller.InitWithOverview(view.ButtonTransform));
            }
        }

        /// <summary>
        /// RemoveAllListeners clears every click listener on the button, including any that were
        /// not added by this controller.
        /// </summary>
        private void RemoveButtonListeners()
        {
            view.Button.onClick.RemoveAllListeners();
        }

        private void InitNotificationBadgeViewController()
        {
            notificationBadgeViewController = InjectionFactory.Create<NotificationBadgeViewController>();
            notificationBadgeViewController.Init(view.NotificationBadge);
        }

        private void UpdateTimerText()
        {
            if (SeasonalStateService.IsSeasonalActive)
            {
                var timeLeft = SeasonalStateService.GetTimeLeft();
                // A negative remaining time is clamped to zero; for example, -5 s is shown as the
                // zero duration.
                timeLeft = timeLeft.TotalSeconds > 0 ? timeLeft : TimeSpan.Zero;

                view.TimerText.text = LocalisationService.GetShortLocalizedTimeSpan(timeLeft);
            }
            else
            {
                view.TimerText.text = LocalisationService.GetShortLocalizedTimeSpan(TimeSpan.Zero);
            }
        }

        /// <summary>
        /// The per-second timer and the refresh action each keep their own handle, so both can be
        /// disposed together.
        /// </summary>
        private IDisposable scheduledTimerAction;
        private IDisposable scheduledRefreshAction;
        /// <summary>
        /// The hide, download, progress and show chain. It is disposed before each new chain starts
        /// and in Dispose.
        /// </summary>
        private Future<object> loadingFuture;

        private IEnumerator DownloadSeasonAndRefresh()
        {
            // Pending timer and refresh handles are cancelled first. Without this, each rerun
            // would overwrite the fields while the earlier scheduled actions stayed alive.
            DisposeScheduledActions();
            if (SeasonalStateService.IsSeasonalActive)
            {
                ScheduleTimerUpdate();
                // Reruns this routine once the season's remaining time has passed.
                ScheduleRefreshAction(SeasonalStateService.GetTimeLeft());
                view.gameObject.SetActive(true);

                loadingFuture.SafeDispose();
                loadingFuture = HideButton()
                    .ContinueWith(() => InjectionFactory.Create<DownloadSeasonalAssetsCommand>().Execute())
                    .ContinueWith(() => { UpdateProgress(); })
                    .ContinueWith(() => { ShowButton(); })
                    .StartAndCatch();

                // The caller waits for the whole chain. The button is shown only after the assets
                // have been downloaded and the progress updated.
                return loadingFuture.Await();
            }
            
            loadingFuture.SafeDispose();
            if (view.gameObject.activeInHierarchy)
            {
                // Plays the hide animation before deactivating, and only when the button is
                // currently visible in the hierarchy.
                HideButton().ContinueWith(() => { view.gameObject.SetActive(false); }).StartAndCatch();
            }

            var nextConfig = SeasonalConfigService.GetNextConfig(Scheduler.UtcNow);
            if (nextConfig.HasValue)
            {
                // With no active season, the next refresh is timed for when the next configured
                // season starts, if there is one.
                ScheduleRefreshAction(nextConfig.Value.GetTimeTillStart(Scheduler.UtcNow));
            }

            return Coroutines.Coroutines.Empty();
        }

        private void ScheduleTimerUpdate()
        {
            UpdateTimerText();
            // The text is set at once and then every second. The type name serves as the
            // schedule's name.
            scheduledTimerAction = Scheduler.ScheduleSecond(GetType().ToString(), UpdateTimerText);
        }

        private void ScheduleRefreshAction(TimeSpan timeSpan)
        {
            // DownloadSeasonAndRefresh contains no yield, so calling it runs its body immediately.
            // The enumerator it returns is simply dropped here.
            scheduledRefreshAction = Scheduler.Schedule(GetType().ToString(), () => { DownloadSeasonAndRefresh(); },
                timeSpan);
        }

        private void DisposeScheduledActions()
        {
            scheduledTimerAction.SafeDispose();
            scheduledRefreshAction.SafeDispose();
        }

        /// <summary>
        /// Both tween hooks are empty overrides, so resource tweens do nothing for this button.
        /// </summary>
        protected override void TweenResource(float duration)
        {
        }

        protected override void TweenResource(int addValue, float duration)
        {
        }

        private IEnumerator HideButton()
        {
            view.ButtonAnimator.SetBool(IslandUIController.VisibleParameter, false);
            // Returns a coroutine that waits until the animator reaches the "hidden" state.
            // DownloadSeasonAndRefresh chains on that wait.
            return view.ButtonAnimator.WaitForStateBecomeActive(HiddenStateName);
        }

        private void ShowButton()
        {
            view.Icon.sprite = SeasonalSpriteRegistry.GetSprite(SeasonalSpriteRegistry.SeasonalIconFilled);
            // The button becomes visible only if the island UI is currently active.
            view.ButtonAnimator.SetBool(IslandUIController.VisibleParameter, IslandUIController.IsActive);
        }
    }
}
