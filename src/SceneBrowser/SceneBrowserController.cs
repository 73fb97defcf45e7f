/*
 * Runs the full-screen scene browser popup. Show hides the HUD and then runs one chained sequence:
 * preload the energy discount funnel, display the popup, hide the island, show chapter selection,
 * restore the HUD, run the clue tutorial, wait for the card list, play any scene unlock, start
 * snapping, wire listeners, re-enable scrolling, and finally wait for the video ad before
 * scheduling discount refreshes. Child view controllers are built in Init and must exist before
 * Show, which calls into them at once. latestChapter and isChapterFinished decide whether a
 * chapter shows its cards or the travel requirements screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Alsanor.Coroutines;
using Alsanor.UnityFramework;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Journal;
using Alsanor.Adv5.Tutorial;
using Alsanor.Adv5.SceneBrowser;

namespace Alsanor.Adv5.SceneBrowser
{
	public class SceneBrowserController : FullScreenPopupSceneController<SceneBrowserController, SceneBrowserRoot>
	{
		private const int TravelRequirementScreen = 1;
		/// <summary>
		/// Chapter change directions; ChangeChapterSceneCards and HideTravelRequirements center
		/// card 6 for LeftDir and a low card index otherwise.
		/// </summary>
		private const int  LeftDir                = -1;
		private const int RightDir                =  1;

		private ChapterSelectionViewController chapterSelectionViewController;
		private TravelRequirementsViewController travelController;
		private ScrollRectSnappingController snappingController;
		private FunnelSceneBrowserController funnelTutorialController;
		private SceneBrowserListController sceneBrowserListController;
		private EnergyCostViewController energyCostController;

		[Inject]
		public SceneConfigService SceneConfigService { private get; set; }

		[Inject]
		public SceneStateService SceneStateService { private get; set; }

		[Inject]
		public IGameStateService GameStateService { private get; set; }

		[Inject]
		public CacheStateService CacheStateService { private get; set; }

		[Inject]
		public EnergyStateService EnergyStateService { private get; set; }

		[Inject]
		public ConstantsService ConstantsService { private get; set; }

		[Inject]
		public IVideoAdsService VideoAdsService { private get; set; }

		[Inject]
		public TutorialStateService TutorialStateService { private get; set; }

		/// <summary>
		/// Invoked directly on close only when the island is not loaded; otherwise it is handed to
		/// Hide as its callback.
		/// </summary>
		private System.Action onClose;
		/// <summary>
		/// Read from SceneStateService by UpdateLatestChapter; any chapter above it leads to the
		/// travel requirements screen.
		/// </summary>
		private int latestChapter;
		private bool isChapterFinished;

		/// <summary>
		/// Futures are kept so Dispose can stop them if the popup closes mid-flow.
		/// </summary>
		private Future showFuture;
		private Future showEnergyDiscountTutorialFuture;
		private Future<VideoAdResult> videoAdFuture;
		/// <summary>
		/// A null value means no discount refresh timer is pending; ScheduleEnergyDiscountUpdate
		/// relies on this.
		/// </summary>
		private IDisposable scheduledEnergyDiscountUpdate;

		public override IEnumerator Init()
		{
			// Building the controllers again would add another TouchInteractionReceiver to the
			// scroll rect, so it happens only on first initialization.
			if (!IsInitialized) {
				CreateControllers ();
			}

			return base.Init();
		}

		public void Show(RectTransform origin, int chapterNumber, System.Action onClose = null)
		{
			// Dragging stays off until the show chain re-enables it, after cards, unlock animation
			// and snapping are set up.
			SetScrollListActive(false);
			// The popup is active but fully transparent, so children can be configured before
			// Display reveals it.
			ActivatePopupAndHide();

			// Requested first so videoAdFuture is set before the chain awaits it near its end.
			TryRequestVideoAd();

			this.onClose = onClose;

			// Must run before ShouldShowTravelScreen and SetChapterToFocus, which both read
			// latestChapter and isChapterFinished.
			UpdateLatestChapter();

			var isTutorialActive = IsTutorialActive();
			// The clue tutorial always suppresses the travel screen.
			var shouldShowTravelScreen = !isTutorialActive && ShouldShowTravelScreen(chapterNumber);

			SetChapterToFocus(chapterNumber, 6, true, isTutorialActive);

			if (shouldShowTravelScreen) {
				ShowTravelScreen();
			}

			// Each step starts only after the previous one finishes. The ad result is ignored
			// because UpdateEnergyDiscountState checks ad availability itself.
			showFuture = InjectionFactory.Create<HideHudCommand>().Execute()
				                .ContinueWith(() => TryPreloadEnergyDiscountFunnel())
				                .ContinueWith(() => Display(origin))
				                .ContinueWith(() => ToggleIsland(false))
				                .ContinueWith(() => chapterSelectionViewController.Display())
				                .ContinueWith(() => InjectionFactory.Create<DisplayHudCommand>(HudGroupType.SceneBrowser).Execute())
				                .ContinueWith(() => TryShowTutorial(isTutorialActive))
				                .ContinueWith(() => sceneBrowserListController.AwaitSetup())
				                .ContinueWith(() => TryShowSceneUnlock())
				                .ContinueWith(() => snappingController.Init())
				                .ContinueWith(() => AddListeners())
				                .ContinueWith(() => SetScrollListActive(true))
				                .ContinueWith(() => videoAdFuture.Await())
				                .ContinueWith((videoResult) => ScheduleEnergyDiscountUpdate())
				                .StartAndCatch();
		}

		public void Close()
		{
			RemoveListeners();
			ToggleIsland(true);
			chapterSelectionViewController.Hide();
			// Dispose stops the show chain and timers even when Show has not finished.
			Dispose();

			// The funnel controller is present only if Show preloaded it in the NewSession
			// tutorial state.
			if (SceneLoader.HasControllerLoaded(typeof(FunnelEnergyDiscountController))) {
				InjectionFactory.Create<HideEnergyDiscountFunnelCommand>().Execute();
			}

			// From the island the popup hides itself and calls onClose when done; otherwise
			// onClose runs immediately without Hide.
			if (OpenedFromIsland()) {
				Hide(false, onClose).StartAndCatch();
			} else {
				onClose?.Invoke();
			}
		}

		public void EnableRendering(bool status)
		{
			// Turns off drawing for every canvas under the root without deactivating objects, so
			// list and scroll state are kept.
			foreach (var canvas in SceneRoot.GetComponentsInChildren <Canvas> ()) {
				canvas.enabled = status;
			}
		}

		public override void Dispose()
		{
			showFuture.SafeDispose();
			videoAdFuture.SafeDispose();
			showEnergyDiscountTutorialFuture.SafeDispose();
			scheduledEnergyDiscountUpdate.SafeDispose();
			// Reset so ScheduleEnergyDiscountUpdate can schedule a fresh timer after reopening.
			scheduledEnergyDiscountUpdate = null;

			chapterSelectionViewController.SafeDispose();
			sceneBrowserListController.SafeDispose();
			snappingController.SafeDispose();
			travelController.SafeDispose();

			base.Dispose();
		}

		/// <summary>
		/// Example: latestChapter 3 and mastered, chapterNumber 3 gives the travel screen, so
		/// chapter selection shows 4 while the list gets Min(4, 3) = 3, keeping real cards loaded
		/// behind the travel view. With the tutorial active the chapter is forced to
		/// ClueTutorialChapterNumber.
		/// </summary>
		public void SetChapterToFocus(int chapterNumber, int centerOnCardIndex, bool centerOnLatestScene, bool isTutorialActive = false)
		{
			var startWithTravelScreen = ShouldShowTravelScreen(chapterNumber);
			int chapterToFocus        = !isTutorialActive ? GetChapterToFocus(chapterNumber, startWithTravelScreen) : FunnelConstants.ClueTutorialChapterNumber;

			chapterSelectionViewController.SetCurrentChapterNumber(chapterToFocus);
			sceneBrowserListController.SetChapter(Mathf.Min(chapterToFocus, latestChapter), centerOnCardIndex, centerOnLatestScene, isTutorialActive);
		}

		public void DisplayChapterSelection()
		{
			chapterSelectionViewController.Display();
		}

		public void ScheduleEnergyDiscountUpdate()
		{
			UpdateEnergyDiscountState();

			// Only one timer at a time. It fires once when the remaining discount time runs out,
			// clears the field so a later call can reschedule, and refreshes the button and card
			// state.
			if (scheduledEnergyDiscountUpdate == null && EnergyStateService.AreScenesDiscounted()) {
				scheduledEnergyDiscountUpdate = Scheduler.Schedule(
					GetType().ToString(),
					() => {
					scheduledEnergyDiscountUpdate.SafeDispose();
					scheduledEnergyDiscountUpdate = null;

					UpdateEnergyDiscountState();
				}, EnergyStateService.GetRemainingDiscountTime());
			}
		}

		protected override void OnCloseAction()
		{
			Close();
		}

		protected override void AddListeners()
		{
			// The list, chapter selection and travel controllers take callbacks through setters;
			// the two buttons use onClick listeners, which RemoveListeners detaches.
			sceneBrowserListController.SetListeners(OnSelectScene, OnOpenJournal);
			chapterSelectionViewController.SetListener(OnChangeChapter);

			SceneRoot.CloseButton.onClick.AddListener(Close);
			travelController.AddListeners(OnTravelNow);

			SceneRoot.EnergyDiscountButton.onClick.AddListener(OnShowDiscountPopup);

			base.AddListeners();
		}

		protected override void RemoveListeners()
		{
			SceneRoot.CloseButton.onClick.RemoveListener(Close);
			SceneRoot.EnergyDiscountButton.onClick.RemoveListener(OnShowDiscountPopup);

			base.RemoveListeners();
		}

		private void TryRequestVideoAd()
		{
			// A real ad is requested only once the threshold scene is unlocked and the discount
			// tutorial is not yet seen. Otherwise an already completed Failure future is used, so
			// videoAdFuture is never null when Show awaits it.
			if ( SceneStateService.HasUnlocked(ConstantsService.TutorialConstantConfig.SceneVideoAdLevelThreshold)
			     && TutorialStateService.GetEnergyDiscountState() != FunnelEnergyDiscountState.TutorialSeen) {
				videoAdFuture = VideoAdsService.Request(VideoAdsConstants.EnergyDiscountAdUnitId).StartAndCatch();
			} else {
				videoAdFuture = Alsanor.Coroutines.Coroutines.Yield(VideoAdResult.Failure).StartAndCatch();
			}
		}

		private void CreateControllers()
		{
			chapterSelectionViewController = InjectionFactory.Create<ChapterSelectionViewController>();
			chapterSelectionViewController.Init(SceneRoot.ChapterSelectionView);

			sceneBrowserListController = InjectionFactory.Create<SceneBrowserListController>(SceneRoot.Cards);
			sceneBrowserListController.Init();

			travelController = InjectionFactory.Create<TravelRequirementsViewController>(SceneRoot.TravelView);
			travelController.Init();

			// The snapping controller reads touches through a receiver component added to the
			// scroll rect object.
			var interactionReceiver = SceneRoot.ScrollRect.gameObject.AddComponent<TouchInteractionReceiver>();
			snappingController = InjectionFactory.Create<ScrollRectSnappingController>(new BasicScrollRectController(SceneRoot.ScrollRect), interactionReceiver);

			energyCostController = InjectionFactory.Create<EnergyCostViewController>();
			energyCostController.Init(SceneRoot.EnergyCostView);
		}

		private void ActivatePopupAndHide()
		{
			// Kept hidden until UpdateEnergyDiscountState decides whether the discount button may
			// show.
			SceneRoot.EnergyDiscountButtonContainer.SetActive(false);

			SceneRoot.RootCanvasGroup.alpha = 0;
			SceneRoot.gameObject.SetActive(true);
		}

		private void SetScrollListActive(bool value)
		{
			SceneRoot.ScrollRect.enabled = value;
		}

		private void UpdateLatestChapter()
		{
			latestChapter = SceneStateService.GetLatestChapterNumber();
			isChapterFinished = SceneStateService.HasMasteredAdventureScene(latestChapter);

			travelController.SetLatestChapter(latestChapter, isChapterFinished);

			// Offered one past the latest chapter so the player can step to the travel screen
			// (OnChangeChapter treats chapter > latestChapter as travel).
			chapterSelectionViewController.SetLatestChapter(latestChapter + 1);
		}

		private bool IsTutorialActive()
		{
			// True only when the second scene is unlocked, has exactly one clue, and exactly one
			// clue is unseen in the cache.
			return SceneStateService.HasUnlocked(FunnelConstants.SecondSceneId) &&
			       SceneStateService.GetScene(FunnelConstants.SecondSceneId).Clues == 1 &&
			       CacheStateService.UnseenClues() == 1;
		}

		private bool ShouldShowTravelScreen(int chapterToFocus)
		{
			// Example with latestChapter 3: chapter 4 gives true; chapter 3 gives true only if
			// mastered; chapter 2 gives false.
			return (isChapterFinished && chapterToFocus == latestChapter) || chapterToFocus > latestChapter;
		}

		private int GetChapterToFocus(int chapterNumber, bool startWithTravelScreen)
		{
			return startWithTravelScreen ? latestChapter + 1 : chapterNumber;
		}

		/* In case the current chapter has been finished,
		 sets travel screen as the current screen */
		private void ShowTravelScreen()
		{
			sceneBrowserListController.HideCards();
			travelController.Display();
		}

		private IEnumerator TryShowTutorial(bool isTutorialActive)
		{
			if (isTutorialActive) {
				var sceneConfig    = SceneConfigService.GetConfig(FunnelConstants.SecondSceneId);
				var cardController = sceneBrowserListController.GetSceneCardController(1) as HOSceneCardController;

				// Loads the funnel tutorial additively, keeps its controller, waits for the card
				// list, shows the tutorial on card 1 for the second scene, then marks clues seen.
				return SceneLoader.Load<FunnelSceneBrowserController>(typeof(FunnelSceneBrowserRoot), LoadSceneMode.Additive, true)
				                  .ContinueWith(controller => funnelTutorialController = controller)
				                  .ContinueWith(() => sceneBrowserListController.AwaitSetup())
				                  .ContinueWith(() => funnelTutorialController.Show(cardController, sceneConfig))
				                  .ContinueWith(() => sceneBrowserListController.SetCluesSeen(true));
			}

			return Alsanor.Coroutines.Coroutines.Empty();
		}

		private IEnumerator TryShowSceneUnlock()
		{
			// A finished chapter shows the travel screen instead, so nothing is unlocked here.
			if (!isChapterFinished) {
				var unlockedScene = TryToUnlockScene();

				if (unlockedScene != null) {
					// Input stays blocked while the new card is centered and animated, and is
					// re-enabled at the end of the chain.
					EventSystemService.DisableEventSystem();
					AudioService.PlaySFX(AudioId.scenebrowser_new_chapter_unlocked);

					// Card indices are zero-based: scene number 4 maps to card 3.
					var unlockScene = sceneBrowserListController.GetSceneCardController(unlockedScene.GetSceneNumber() - 1);

					return Alsanor.Coroutines.Coroutines.Empty()
					                 .ContinueWith(() => sceneBrowserListController.CenterSceneCard(unlockedScene))
					                 .ContinueWith(() => unlockScene.UnlockSceneCard())
					                 .ContinueWith(() => EventSystemService.EnableEventSystem());
				}
			}

			return Alsanor.Coroutines.Coroutines.Empty();
		}

		private IEnumerator TryPreloadEnergyDiscountFunnel()
		{
			// The funnel is preloaded only in the NewSession tutorial state, which is also the
			// only state in which UpdateEnergyDiscountState shows it.
			if (TutorialStateService.GetEnergyDiscountState() != FunnelEnergyDiscountState.NewSession) {
				return Alsanor.Coroutines.Coroutines.Empty();
			}

			return SceneLoader.Load <FunnelEnergyDiscountController> (typeof(FunnelEnergyDiscountRoot), LoadSceneMode.Additive, false);
		}

		private IEnumerator ChangeChapterSceneCards(int chapterNumber, int direction)
		{
			// Cards animate opposite to the chapter direction. Example: LeftDir (-1) animates with
			// 1 and centers card 6; RightDir animates with -1 and centers card 1.
			int transitionDirection = -direction;

			AudioService.PlaySFX(AudioId.scenebrowser_dealing_of_cards);

			return sceneBrowserListController.TransitionOut(transitionDirection)
			                                 .ContinueWith(() => sceneBrowserListController.SetChapter(chapterNumber, direction == LeftDir ? 6 : 1, true, false))
			                                 .ContinueWith(() => sceneBrowserListController.TransitionIn(transitionDirection));
		}

		private IEnumerator ShowTravelRequirements()
		{
			AudioService.PlaySFX(AudioId.scenebrowser_dealing_of_cards);

			// Cards leave to the left, then a quarter second pause precedes the travel view, then
			// a half second settles it.
			return sceneBrowserListController.TransitionOut(LeftDir)
			                                 .ContinueWith(() => AwaitConstants.WaitQuaterSecond)
			                                 .ContinueWith(() => travelController.Display())
			                                 .ContinueWith(() => AwaitConstants.WaitHalfSecond);
		}

		private IEnumerator HideTravelRequirements(int chapter, int direction)
		{
			var transitionDirection = -direction;

			// The chapter is set while cards are still hidden, centering card 6 for LeftDir and
			// card 0 otherwise, without jumping to the latest scene.
			sceneBrowserListController.SetChapter(chapter, direction == LeftDir ? 6 : 0, false, false);

			AudioService.PlaySFX(AudioId.scenebrowser_dealing_of_cards);

			return Alsanor.Coroutines.Coroutines.Empty()
				.ContinueWith(() => travelController.Hide())
				.ContinueWith(() => AwaitConstants.WaitQuaterSecond)
				.ContinueWith(() => sceneBrowserListController.TransitionIn(transitionDirection))
				.ContinueWith(() => AwaitConstants.WaitHalfSecond);
		}

		private IEnumerator OpenJournal(int chapterNumber, bool allowChapterSelection)
		{
			// Snapping stops and input is blocked before the list scrolls to the journal; the
			// journal popup is loaded additively and initialized with the chapter.
			snappingController.StopAll();
			EventSystemService.DisableEventSystem();
			return sceneBrowserListController.CenterJournal()
					.ContinueWith(() => chapterSelectionViewController.Hide())
					.ContinueWith(()=>
				{
					PopupLoader.Load<JournalPopupRoot, JournalPopupController>(
						LoadSceneMode.Additive,
						true,
						(controller) => controller.Init(chapterNumber, allowChapterSelection));
				})
				.ContinueWith(() => AudioService.PlaySFX(AudioId.photobook_open));
		}

		private void OnOpenJournal(int chapterNumber)
		{
			OpenJournal(chapterNumber, true).StartAndCatch();
		}

		private void OnSelectScene(SceneConfig config, Button button)
		{
			snappingController.StopAll();
			EventSystemService.DisableEventSystem();

			// Input is re-enabled only when the scene could not start; after a successful start it
			// stays disabled.
			sceneBrowserListController.CenterSceneCard(config)
				                          .ContinueWith(() => SpendEnergyAndStartScene(config, button.GetComponent <RectTransform>()))
				                          .ContinueWith(couldStartScene => {
					if (!couldStartScene) {
						EventSystemService.EnableEventSystem();
					}
				}).StartAndCatch();
		}

		private void OnChangeChapter(int chapter, int direction)
		{
			snappingController.StopAll();
			// Interaction is blocked until the chosen transition ends, then the discount button is
			// refreshed for the new screen.
			SceneRoot.RootCanvasGroup.interactable = false;

			IEnumerator flowCoroutine;

			// Three cases: moving past the latest chapter opens travel requirements; leaving the
			// travel view always animates with LeftDir, whatever direction was passed; otherwise
			// cards for the new chapter are dealt.
			if (chapter > latestChapter) {
				SceneRoot.EnergyDiscountButtonContainer.SetActive(false);
				flowCoroutine = ShowTravelRequirements();
			} else if (travelController.IsActive) {
				flowCoroutine = HideTravelRequirements(chapter, LeftDir);
			} else {
				flowCoroutine = ChangeChapterSceneCards(chapter, direction);
			}

			flowCoroutine.ContinueWith(() => {
				var active = true;
				SceneRoot.RootCanvasGroup.interactable = active;
				return active;
			}).ContinueWith(() => UpdateEnergyDiscountState()).StartAndCatch();
		}

		private void OnTravelNow()
		{
			SceneRoot.RootCanvasGroup.interactable = false;

			// Unlocking comes before UpdateLatestChapter so latestChapter is read after any
			// unlock.
			TryToUnlockScene();

			UpdateLatestChapter();

			chapterSelectionViewController.SetCurrentChapterNumber(latestChapter);

			// RightDir centers card 0 of the new chapter; the journal then opens with chapter
			// selection disabled.
			HideTravelRequirements(latestChapter, RightDir)
			                   .ContinueWith(() => OpenJournal(latestChapter, false))
			                   .ContinueWith(() => {
				var active = true;
				SceneRoot.RootCanvasGroup.interactable = active;
				return active;
			}).StartAndCatch();
		}

		private void OnShowDiscountPopup()
		{
			InjectionFactory.Create<ShowEnergyDiscountPopupCommand>().Execute();
		}

		private void UpdateEnergyDiscountState()
		{
			// The button shows only if the travel view is closed, no discount is running, the
			// threshold scene is unlocked, the tutorial is unseen, the discount is neither hidden
			// nor unavailable, and an ad is ready.
			bool showDiscountButton = !travelController.IsActive
			    && !EnergyStateService.AreScenesDiscounted()
			    && SceneStateService.HasUnlocked(ConstantsService.TutorialConstantConfig.SceneVideoAdLevelThreshold)
			    && TutorialStateService.GetEnergyDiscountState() != FunnelEnergyDiscountState.TutorialSeen
			    && !EnergyStateService.IsDiscountHidden()
			    && EnergyStateService.IsDiscountAvailable()
			    && VideoAdsService.IsAdAvailable(VideoAdsConstants.EnergyDiscountAdUnitId);

			SceneRoot.EnergyDiscountButtonContainer.SetActive(showDiscountButton);

			if (showDiscountButton && TutorialStateService.GetEnergyDiscountState() == FunnelEnergyDiscountState.NewSession) {
				showEnergyDiscountTutorialFuture = InjectionFactory.Create <ShowEnergyDiscountFunnelCommand> ().Execute().StartAndCatch();
			}

			// Cards refresh their discount display even when the button stays hidden.
			sceneBrowserListController.UpdateSceneCardsDiscountState();
		}

		private IEnumerator <bool> SpendEnergyAndStartScene(SceneConfig config, RectTransform button)
		{
			// The button's world position becomes a screen point through the canvas camera, then a
			// local point in the canvas, so the energy cost view sits over the pressed card. The
			// command's bool tells whether the scene started.
			Vector2 buttonScreenposition = SceneRoot.Canvas.worldCamera.WorldToScreenPoint(button.position);
			Vector2 buttonLocalPosition;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(SceneRoot.Canvas.GetComponent <RectTransform> (), buttonScreenposition, SceneRoot.Canvas.worldCamera, out buttonLocalPosition);
			SceneRoot.EnergyCostView.transform.localPosition = buttonLocalPosition;

			return InjectionFactory.Create<TryLoadSceneCommand>(config, button, buttonScreenposition, SceneRoot.Canvas.sortingOrder, energyCostController).Execute();
		}

		private void ToggleIsland(bool value)
		{
			// Island visibility is changed only when the browser was opened over the loaded
			// island.
			if (OpenedFromIsland()) {
				InjectionFactory.Create<SetIslandVisibleCommand>(value, true).Execute();
			}
		}

		private SceneConfig TryToUnlockScene()
		{
			return InjectionFactory.Create<UnlockAvailableSceneCommand>().Execute();
		}

		private bool OpenedFromIsland()
		{
			return SceneLoader.HasControllerLoaded(typeof(IslandController));
		}
	}
}
