/*
 * Init shows the landmark, builds the step list from the current bar progress, refreshes the texts
 * and buttons, starts the icon download and schedules UpdateState every second. Each tap runs an
 * action chain through RunAction, which keeps a single action alive and disables the three buttons
 * until it ends. Bar progress lives on the item and is saved with GameStateService, and
 * InitSequence rebuilds the steps from it after each renovation. Closing stops the per-second
 * update, restores blur, tooltips and side UI, and disposes the popup when the hide finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// Runs a landmark's renovation. A level is a row of dots and the level itself, each
    /// BarsPerDot bars long. A renovation fills one bar and starts a cooldown; during the cooldown
    /// a rewarded ad earns an extra shift, one renovation without waiting. When all bars of the
    /// level are full, the level upgrade can start. The landmark's story dialogue plays the first
    /// time the popup opens and each time a level upgrade starts.
    /// </summary>
    public class LandmarkPopupController : PopupSceneController<LandmarkPopupController, LandmarkPopupRoot>
    {
        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public IVideoAdsService VideoAdsService { private get; set; }
        [Inject] public FlowerStateService FlowerStateService { private get; set; }
        [Inject] public IsoItemStateService IsoItemStateService { private get; set; }
        [Inject] public TutorialStateService TutorialStateService { private get; set; }
        [Inject] public LandmarkIconDownloader LandmarkIconDownloader { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }
        [Inject] public IslandUIController IslandUIController { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
        [Inject] public BlurController BlurController { private get; set; }

        private IsoItemState isoItem;
        /// <summary>
        /// Created on the first InitSequence and reused for later rebuilds; Dispose disposes it and
        /// clears the field.
        /// </summary>
        private SequenceListController sequenceListController;
        /// <summary>
        /// Subscription that calls UpdateState once a second so the cooldown text and button states
        /// follow the clock; Close disposes it before the hide.
        /// </summary>
        private IDisposable scheduledUpdate;
        /// <summary>
        /// The one action chain in progress; RunAction disposes it before starting another.
        /// </summary>
        private Future actionFuture;
        private Future iconFuture;

        public IEnumerator Init(IsoItemState isoItem)
        {
            this.isoItem = isoItem;

            IslandTooltipsController.Hide();
            BlurController.Blur(BlurCamera.Isometry, GetType());
            LandmarkIconDownloader.Init(isoItem.Id);
            TrackingService.TrackLandmarkProgress(isoItem, TrackingValues.Landmark.Open);

            InitSequence();
            UpdateState();
            LoadIcon();
            scheduledUpdate = Scheduler.ScheduleSecond(GetType().ToString(), UpdateState);

            // The first-visit dialogue is chained after the listeners are added.
            return base.Init()
                .ContinueWith(() => Display())
                .ContinueWith(() => AddListeners())
                .ContinueWith(() => PlayFirstDialogue());
        }

        public override void Dispose()
        {
            scheduledUpdate.SafeDispose();
            actionFuture.SafeDispose();
            iconFuture.SafeDispose();
            sequenceListController.SafeDispose();
            sequenceListController = null;
            base.Dispose();
        }

        protected override void AddListeners()
        {
            SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
            SceneRoot.BlockingBackground.onClick.AddListener((PointerEventData eventData) => OnCloseAction());
            SceneRoot.RenovateButton.onClick.AddListener(OnRenovateButton);
            SceneRoot.WatchAdButton.onClick.AddListener(OnWatchAdButton);
            SceneRoot.UpgradeButton.onClick.AddListener(OnUpgradeButton);
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            SceneRoot.CloseButton.onClick.RemoveAllListeners();
            SceneRoot.BlockingBackground.onClick.RemoveAllListeners();
            SceneRoot.RenovateButton.onClick.RemoveAllListeners();
            SceneRoot.WatchAdButton.onClick.RemoveAllListeners();
            SceneRoot.UpgradeButton.onClick.RemoveAllListeners();
            base.RemoveListeners();
        }

        protected override void OnCloseAction()
        {
            Close(null);
        }

        private void Close(Action onHidden)
        {
            RemoveListeners();
            scheduledUpdate.SafeDispose();
            BlurController.Unblur();
            IslandTooltipsController.Display();
            InjectionFactory.Create<ShowIslandSideUICommand>().Execute();
            // Dispose runs inside the hide callback before onHidden, so a callback such as the
            // upgrade dialogue starts after this popup is torn down.
            Hide(true, () =>
            {
                Dispose();
                if (onHidden != null)
                {
                    onHidden();
                }
            });
        }

        private int BarsPerLevel
        {
            get { return isoItem.Config.Landmark.Dots.GetBarsPerLevel(isoItem.Level); }
        }

        private bool IsLevelComplete
        {
            // Uses >= so progress at or past the level's bar count both count as a complete level.
            get { return isoItem.LevelBarProgress >= BarsPerLevel; }
        }

        /// <summary>
        /// The dots of the level and then the level step, each with its share of the bars done.
        /// </summary>
        private void InitSequence()
        {
            // Builds dots + 1 steps, the last being the level step. Each step's share is the
            // progress past its start, clamped to 0..bars: with 4 bars per step and progress 6,
            // step 0 gets 4, step 1 gets 2 and steps 2 and 3 get 0.
            int bars = LandmarkConstants.BarsPerDot;
            int dots = isoItem.Config.Landmark.Dots.GetDotsPerLevel(isoItem.Level);
            var steps = new List<SequenceState>();
            for (int i = 0; i <= dots; i++)
            {
                steps.Add(new SequenceState
                {
                    IsoItemId = isoItem.Id,
                    Index = i,
                    Level = isoItem.Level,
                    IsLevel = i == dots,
                    BarCount = bars,
                    BarProgress = Math.Max(0, Math.Min(bars, isoItem.LevelBarProgress - i * bars))
                });
            }

            if (sequenceListController == null)
            {
                sequenceListController = InjectionFactory.Create<SequenceListController>();
                sequenceListController.Init(SceneRoot.SequenceListView);
            }

            sequenceListController.UpdateData(steps);
            // The step in progress is highlighted and scrolled to the centre.
            int current = CurrentStep(steps.Count);
            sequenceListController.Highlight(current, SequenceHighlightType.Current);
            sequenceListController.CenterCell(current);
        }

        private int CurrentStep(int stepCount)
        {
            // Whole steps done, capped at the last step: progress 6 with 4 bars gives step 1,
            // while progress 16 over 4 steps caps at step 3.
            return Math.Min(stepCount - 1, isoItem.LevelBarProgress / LandmarkConstants.BarsPerDot);
        }

        private void UpdateState()
        {
            LandmarkState state = isoItem.GetLandmarkState(Scheduler.UtcNow);
            bool isMaxLevel = isoItem.HasReachedMaxLevel();
            // Upgrading needs a full level, no upgrade already running and a level below the
            // maximum.
            bool canUpgrade = IsLevelComplete && !isoItem.IsUpgradeInProgress && !isMaxLevel;
            bool canRenovate = !IsLevelComplete && (state == LandmarkState.RenovationAvailable || state == LandmarkState.ExtraShift);
            // Renovating and watching an ad are offered only while bars remain; the ad button also
            // needs ad support on the device.
            bool canWatchAd = !IsLevelComplete && state == LandmarkState.VideoAdsAvailable && VideoAdsService.IsSupported();

            SceneRoot.TitleText.text = LocalisationService.GetIsoItemName(isoItem.Id);
            SceneRoot.LevelText.text = LocalisationService.GetText("iso.context.upgrade_level",
                "icon_level", TextMeshProConstants.LevelContext.ToFormattedString(),
                "currentlevel", isoItem.Level.ToString(),
                "nextlevel", isoItem.Config.MaxDisplayedLevel().ToString());
            // The body text checks the maximum level first, then a finished level, then the
            // cooldown, and otherwise shows that a renovation is available.
            SceneRoot.BodyText.text = GetBodyText(state, canUpgrade, isMaxLevel);

            SceneRoot.RenovateButton.gameObject.SetActive(canRenovate);
            // The same button reads as an extra shift while one is available.
            SceneRoot.RenovateButtonText.text = LocalisationService.GetText(state == LandmarkState.ExtraShift
                ? "popup.landmark.extra_shift_button"
                : "popup.landmark.renovate_button");
            SceneRoot.WatchAdButton.gameObject.SetActive(canWatchAd);
            SceneRoot.WatchAdButtonText.text = LocalisationService.GetText("popup.landmark.watch_ad_button");
            SceneRoot.UpgradeButton.gameObject.SetActive(canUpgrade);
            SceneRoot.UpgradeButtonText.text = LocalisationService.GetText("popup.landmark.upgrade_button");
        }

        private string GetBodyText(LandmarkState state, bool canUpgrade, bool isMaxLevel)
        {
            if (isMaxLevel)
            {
                return LocalisationService.GetText("popup.landmark.max_level");
            }

            if (canUpgrade)
            {
                return LocalisationService.GetText("popup.landmark.level_complete");
            }

            if (state == LandmarkState.CoolingDown || state == LandmarkState.VideoAdsAvailable)
            {
                return LocalisationService.GetText("iso.context.landmark.time_left",
                    "time_left", LocalisationService.GetShortLocalizedTimeSpan(isoItem.GetCurrentCooldownProgressAsTimeSpan(Scheduler.UtcNow)));
            }

            return LocalisationService.GetText("popup.landmark.renovation_available");
        }

        private void LoadIcon()
        {
            SceneRoot.IconLoadingProgress.fillAmount = 0f;
            // Downloads the icon of the next level, filling the loading bar with the reported
            // progress.
            iconFuture = LandmarkIconDownloader.GetIconAsync(isoItem.Id, isoItem.Level + 1,
                    progress => SceneRoot.IconLoadingProgress.fillAmount = progress)
                .ContinueWith(sprite => { SceneRoot.LandmarkIcon.sprite = sprite; })
                .StartAndCatch();
        }

        /// <summary>
        /// Fills the next bar; an extra shift is used up by it. The dot's flowers count as soon as
        /// its last bar is full.
        /// </summary>
        private void OnRenovateButton()
        {
            LandmarkState state = isoItem.GetLandmarkState(Scheduler.UtcNow);
            // Checks again with a fresh state at tap time, since the button's visibility changes
            // only when UpdateState runs.
            if (IsLevelComplete || (state != LandmarkState.RenovationAvailable && state != LandmarkState.ExtraShift))
            {
                return;
            }

            // Computed before the increment and without a cap, so it names the step whose bar is
            // being filled: progress 7 with 4 bars gives step 1.
            int step = CurrentStep(int.MaxValue);
            GameStateService.Save(() =>
            {
                // In one save: the bar is added, the ad state is cleared so an extra shift is used
                // up, the cooldown restarts and the flower maximum is updated.
                isoItem.LevelBarProgress += 1;
                isoItem.VideoAdState = LandmarkVideoAdState.None;
                isoItem.StartCooldownTimer(Scheduler.UtcNow.AddSeconds(isoItem.Config.Landmark.Dots.Upgrade.Duration));
                FlowerStateService.UpdateMaxFlowers(IsoItemStateService.GetCurrentFlowers());
            });

            TrackingService.TrackLandmarkProgress(isoItem, state == LandmarkState.ExtraShift
                ? TrackingValues.Landmark.Extrashift
                : TrackingValues.Landmark.Renovate);

            // Refreshes at once so the renovate button hides now rather than on the next tick.
            UpdateState();
            // Plays the bar animation, then updates the flower counter in the HUD, then rebuilds
            // the steps from the new progress.
            RunAction(sequenceListController.CompleteBar(step)
                .ContinueWith(() => HudViewControllerService.GetController(ResourceType.Flower).UpdateResource(true))
                .ContinueWith(() => InitSequence()));
        }

        private void OnWatchAdButton()
        {
            // The same id goes to the tracking call and the ad command, so both records can be
            // matched.
            string videoId = Guid.NewGuid().ToString();
            TrackingService.TrackLandmarkProgress(isoItem, TrackingValues.Landmark.WatchAd, videoId);
            // After the ad command finishes, the state is refreshed so the earned extra shift
            // shows.
            RunAction(InjectionFactory.Create<WatchLandmarkVideoAdCommand>(isoItem, videoId).Execute()
                .ContinueWith(() => UpdateState()));
        }

        /// <summary>
        /// Starts the level upgrade, clears the level's bars for the next level, and plays the new
        /// level's dialogue.
        /// </summary>
        private void OnUpgradeButton()
        {
            if (!IsLevelComplete || isoItem.IsUpgradeInProgress || isoItem.HasReachedMaxLevel())
            {
                return;
            }

            TrackingService.TrackLandmarkProgress(isoItem, TrackingValues.Landmark.Upgrade);
            // The upgrade starts before the bars are reset; the reset is saved separately.
            InjectionFactory.Create<StartUpgradeIsoItemCommand>(isoItem).Execute();
            GameStateService.Save(() => isoItem.LevelBarProgress = 0);

            // The new level's dialogue starts only after the popup has been hidden and disposed.
            Close(() => PlayDialogue().StartAndCatch());
        }

        private IEnumerator PlayFirstDialogue()
        {
            // Only the first opening plays a dialogue; later ones chain an empty routine.
            if (TutorialStateService.HasSeenLandmarkTutorial())
            {
                return Coroutines.Coroutines.Empty();
            }

            // The tutorial is marked seen before the dialogue plays, so a dialogue that does not
            // finish is not shown again.
            GameStateService.Save(TutorialStateService.SetHasSeenLandmarkTutorial);
            return PlayDialogue();
        }

        private IEnumerator PlayDialogue()
        {
            // The dialogue is preloaded before it is shown.
            return InjectionFactory.Create<PreloadLandmarkDialogueCommand>(isoItem).Execute()
                .ContinueWith(() => InjectionFactory.Create<ShowLandmarkDialogueCommand>(isoItem).Execute());
        }

        private void RunAction(IEnumerator action)
        {
            // A running action is cancelled first, and all three buttons stay disabled until the
            // new chain reaches its last step.
            actionFuture.SafeDispose();
            SetButtonsInteractable(false);
            actionFuture = action
                .ContinueWith(() => SetButtonsInteractable(true))
                .StartAndCatch();
        }

        private void SetButtonsInteractable(bool interactable)
        {
            SceneRoot.RenovateButton.interactable = interactable;
            SceneRoot.WatchAdButton.interactable = interactable;
            SceneRoot.UpgradeButton.interactable = interactable;
        }
    }
}
