/*
 * Runs the seasonal set popup: it fills texts, progress and timer, blurs the island view, builds
 * the collection list and then shows the popup in either the notification or the overview
 * animation state. Both public entry points chain the shared Init coroutine with a show step and
 * keep the scroll list disabled until Display finishes. A scheduled action updates the time-left
 * label and, once time runs out, stops itself and disables the list. The show button either places
 * the finished centerpiece on the island or unfolds the set, and Close undoes the blur, restores
 * the HUD and hides the popup.
 */
using Alsanor.Coroutines;
using System.Collections;
using System;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using static Alsanor.Adv5.Services.SeasonalConfig;
using Alsanor.Adv5.Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Alsanor.Adv5.Island
{
    public class SeasonalSetPopupController : PopupSceneController<SeasonalSetPopupController, SeasonalSetPopupRoot>
    {
        /// <summary>
        /// Animator states that start the popup in its notification or overview pose.
        /// </summary>
        private const string SeasonNotifyAnimationState = "seasonal_popup_notify";
        private const string SeasonOverviewAnimationState = "seasonal_popup_overview";

        [Inject]
        public SeasonalStateService SeasonalStateService { private get; set; }

        [Inject]
        public IslandIsometryController IslandIsometryController { private get; set; }

        [Inject]
        public IsoItemConfigService IsoItemConfigService { private get; set; }

        [Inject]
        public HudController HudController { private get; set; }

        [Inject]
        public SeasonalSpriteRegistry SeasonalSpriteRegistry { private get; set; }

        [Inject]
        public InventoryStateService InventoryStateService { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public TutorialStateService TutorialStateService { private get; set; }

        [Inject]
        public BlurController BlurController { private get; set; }

        private RectTransform origin;
        /// <summary>
        /// Handle of the timer started in InitTimer; disposed on close, on dispose and when time
        /// runs out.
        /// </summary>
        private IDisposable scheduledAction;
        /// <summary>
        /// Created on the first Init and reused afterwards, see InitScrollList.
        /// </summary>
        private SeasonalScrollListController scrollListController;

        /// <summary>
        /// Hashed once so each UnfoldSeasonalSet call can set the trigger without hashing the name
        /// again.
        /// </summary>
        private readonly int SeasonUnfoldTrigger = Animator.StringToHash("unfold");

        /// <summary>
        /// Opens the popup in the notification state; the scroll list is enabled only after Display
        /// finishes, since Init disables it.
        /// </summary>
        public IEnumerator InitWithNotification(RectTransform origin)
        {
            return this.Init(origin)
                .ContinueWith(() => this.ShowNotification())
                .ContinueWith(() =>
                {
                    const bool enable = true;
                    this.SceneRoot.ScrollList.enabled = enable;
                    return enable;
                });
        }

        /// <summary>
        /// Same as InitWithNotification, but starts in the overview animation state.
        /// </summary>
        public IEnumerator InitWithOverview(RectTransform origin)
        {
            return this.Init(origin)
                .ContinueWith(() => this.ShowOverview())
                .ContinueWith(() =>
                {
                    const bool enable = true;
                    this.SceneRoot.ScrollList.enabled = enable;
                    return enable;
                });
        }

        private IEnumerator Init(RectTransform origin)
        {
            // Display in ShowNotification and ShowOverview reads this field, so it must be set
            // before those steps run.
            this.origin = origin;

            // These run at once when an entry point is called, before base.Init, so texts,
            // progress and the first timer update are set before the popup shows, and InitTimer
            // runs before InitScrollList.
            UpdateTutorialState();
            AddListeners();
            SetLocalizedText();
            SetupProgress();
            InitTimer();

            // Order: base setup, wait for the isometry blur, disable the scroll list, apply season
            // sprites, then build or refresh the list.
            return base.Init()
                .ContinueWith(() => { return BlurController.BlurAndAwait(BlurCamera.Isometry, GetType()); })
                .ContinueWith(() =>
                {
                    // Keeps the list from scrolling while the popup is set up; the entry points
                    // turn it back on after Display.
                    const bool enable = false;
                    this.SceneRoot.ScrollList.enabled = enable;
                    return enable;
                })
                .ContinueWith(() => { SwapSeasonalSprites(); })
                .ContinueWith(() => { InitScrollList(); });
        }

        public override void Dispose()
        {
            scheduledAction.SafeDispose();
            SceneRoot.AnimationEventDispatcher.SafeDispose();
            // The list controller also removes all of its scroll listeners when disposed.
            scrollListController.SafeDispose();
            base.Dispose();
        }

        public void UnfoldSeasonalSet()
        {
            // Tells the state service the notification was seen, then starts the unfold animation.
            this.SeasonalStateService.NotificationShown();
            this.SceneRoot.PopupAnimator.SetTrigger(SeasonUnfoldTrigger);
        }

        public void Close(Action onHidden = null)
        {
            // Stops the timer first so it no longer writes to the popup while it hides.
            scheduledAction.SafeDispose();
            SceneRoot.AnimationEventDispatcher.SafeDispose();

            BlurController.Unblur();

            this.HudController.Display();

            this.InjectionFactory.Create<ShowIslandSideUICommand>().Execute();

            // Hide is started as a coroutine and not awaited; onHidden, if given, is passed
            // through to it.
            Hide(false, onHidden).StartAndCatch();
        }

        private void UpdateTutorialState()
        {
            // Opening the popup during the unlock season tutorial step advances the tutorial with
            // an empty argument.
            if (TutorialStateService.GetCurrentStep() == FunnelConstants.UnlockSeasonStep)
            {
                this.InjectionFactory.Create<UpdateTutorialStepCommand>(string.Empty).Execute();
            }
        }

        private IEnumerator ShowNotification()
        {
            SceneRoot.gameObject.SetActive(true);

            this.SceneRoot.PopupAnimator.SetAnimationState(SeasonNotifyAnimationState);

            return this.Display(origin);
        }

        private IEnumerator ShowOverview()
        {
            this.SceneRoot.gameObject.SetActive(true);

            this.SceneRoot.PopupAnimator.SetAnimationState(SeasonOverviewAnimationState);

            return this.Display(origin);
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            // Clicks on the background and on the close button both close the popup.
            this.SceneRoot.BlockingBackground.onClick.AddListener(eventData => { OnCloseAction(); });
            this.SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
            this.SceneRoot.ShowButton.onClick.AddListener(OnShowAction);
        }

        private void SetLocalizedText()
        {
            var seasonalState = this.SeasonalStateService.SeasonalState;
            var isoItemConfigResult = this.IsoItemConfigService.GetConfig(seasonalState.Config.Reward.Id);
            // The flower amount comes from entry 1 of the reward's LevelConfigs; without a reward
            // config it shows 0.
            var rewardFlowers = isoItemConfigResult.HasValue ? isoItemConfigResult.Value.LevelConfigs[1].Flowers : 0;
            var seasonName = this.LocalisationService.GetText(seasonalState.SeasonLocaKey());
            var blueprintName = this.LocalisationService.GetText(seasonalState.MasterpieceLocaKey());
            var subtitle = this.LocalisationService.GetText("popup.seasonal_event.collection",
                "event_name", seasonName);
            var flowers = this.LocalisationService.GetText("popup.seasonal_event.flowers",
                "icon_flowers", TextMeshProConstants.Flowers.ToFormattedString(),
                "amount", rewardFlowers);

            SceneRoot.BadgeTxt.text = this.LocalisationService.GetText("popup.seasonal_event.grand_prize");
            // The same title, subtitle and flower texts go on both the notification and the main
            // screen.
            SceneRoot.Title.text = blueprintName;
            SceneRoot.Subtitle.text = subtitle;
            SceneRoot.Flowers.text = flowers;

            // The label depends only on IsComplete, while OnShowAction also checks HasReward
            // before placing.
            SceneRoot.ShowButtonText.text = this.SeasonalStateService.SeasonalState.IsComplete()
                ? this.LocalisationService.GetText("popup.seasonal_event.place_button")
                : this.LocalisationService.GetText("popup.seasonal_event.show");

            SceneRoot.SeasonTitle.text = blueprintName;
            SceneRoot.SeasonSubtitle.text = subtitle;
            SceneRoot.SeasonFlowers.text = flowers;

            SceneRoot.CounterTxtNeed.text = this.LocalisationService.GetText("popup.seasonal_event.counter_need");
            SceneRoot.CounterTxtMore.text = this.LocalisationService.GetText("popup.seasonal_event.counter_more");
            SceneRoot.CollectionComplete.text =
                LocalisationService.GetText("popup.seasonal_event.collection_complete");
        }

        private void SetupProgress()
        {
            // Example: 10 needed and 7 collected shows 3; the value is not clamped, so more
            // collected than needed shows a negative number.
            var remainingCount = this.SeasonalStateService.SeasonalState.Config.CurrencyNeeded - this.SeasonalStateService.SeasonalState.CollectedIsoItems.Count;
            // Complete and its reward already collected: the counter is replaced by the completion text.
            var collectionComplete = this.SeasonalStateService.SeasonalState.IsComplete() &&
                                     this.SeasonalStateService.SeasonalState.HasReward();

            this.SceneRoot.CounterTxt.text = remainingCount.ToString();
            this.SceneRoot.CounterContainer.gameObject.SetActive(!collectionComplete);
            this.SceneRoot.CollectionComplete.gameObject.SetActive(collectionComplete);
        }

        private void SwapSeasonalSprites()
        {
            // Every edge decoration gets the same sprite.
            for (var i = 0; i < SceneRoot.EdgeDecoration.Length; i++)
            {
                SceneRoot.EdgeDecoration[i].sprite = this.SeasonalSpriteRegistry.GetSprite("deco_edge");
            }

            SceneRoot.Background.sprite = this.SeasonalSpriteRegistry.GetSprite("seasonal_ui_background_sliced");
            // Sets the sprite on the list template, so this must run before InitScrollList, which
            // receives that template.
            SceneRoot.ListContentTemplate.SeasonalIcon.sprite = this.SeasonalSpriteRegistry.GetSprite("seasonal_icon_filled");
            SceneRoot.CenterPieceImage.sprite = this.SeasonalSpriteRegistry.GetSprite("seasonal_ui_centerpiece");
            SceneRoot.CounterIcon.sprite = this.SeasonalSpriteRegistry.GetSprite("seasonal_icon_filled");
        }

        private void InitTimer()
        {
            this.UpdateTimer();
            // The first update runs at once so the label is filled before the first scheduled
            // tick.
            scheduledAction = Scheduler.ScheduleSecond(this.GetType().ToString(), this.UpdateTimer);
        }

        private void UpdateTimer()
        {
            var span = this.SeasonalStateService.GetTimeLeft();

            // Zero still shows a time; only a negative span ends the timer, leaving the label at
            // its last value.
            if (span.TotalSeconds >= 0)
            {
                var localizedTimeSpan = this.LocalisationService.GetShortLocalizedTimeSpan(span);
                SceneRoot.TitleTimeLeft.text = this.LocalisationService.GetText("popup.seasonal_event.time_left_short",
                    "time_left", localizedTimeSpan);
            }
            else
            {
                TimerFinished();
            }
        }

        private void TimerFinished()
        {
            this.scheduledAction.SafeDispose();
            // Runs from InitTimer before the list exists, so an event that already ended at open
            // leaves the list to the next tick of the per-second timer, still running then.
            this.scrollListController?.Disable();
        }

        private void InitScrollList()
        {
            // Takes a fresh copy of the config items on each call.
            var data = this.SeasonalStateService.SeasonalState.Config.CollectionItems.ToList();
            // Built once; later Init calls only swap the data, which also scrolls the list back to
            // the start.
            if (scrollListController == null)
            {
                this.scrollListController = this.InjectionFactory.Create<SeasonalScrollListController>();
                this.scrollListController.Init(SceneRoot.ScrollList, SceneRoot.ListContentTemplate, this.SceneRoot.ScrollListDecoration, data);
            }
            else
            {
                this.scrollListController.UpdateData(data);
            }
        }

        private void OnShowAction()
        {
            // Place only when the set is complete and its reward is not collected yet; otherwise the
            // button unfolds the list.
            if (this.SeasonalStateService.SeasonalState.IsComplete() &&
                !this.SeasonalStateService.SeasonalState.HasReward())
            {
                PlaceCenterpiece();
            }
            else
            {
                UnfoldSeasonalSet();
            }
        }

        protected override void OnCloseAction()
        {
            Close();
        }

        private void PlaceCenterpiece()
        {
            // Closes first; the grid position is then taken from the screen center of the isometry
            // camera.
            Close();

            var gridPosition = Grid.ScreenCenterToGridPosition(this.IslandIsometryController.SceneRoot.IsoCamera);
            // Saves through the game state service with TryAddRewardToInventory as the action;
            // placement is entered only if the inventory then has a state for the reward id.
            GameStateService.Save(this.SeasonalStateService.TryAddRewardToInventory);

            var inventoryState = this.InventoryStateService.GetItemState(this.SeasonalStateService.SeasonalState.Config.Reward.Id);
            if (inventoryState != null)
            {
                this.InjectionFactory.Create<EnterPlacementIsoItemCommand>(inventoryState, gridPosition).Execute();
            }
        }
    }
}
