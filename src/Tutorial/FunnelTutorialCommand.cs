/*
 * Runs the first-time-player tutorial funnel as one resumable async command. Execute locks the
 * back button and pauses game-state saving, then runs up to three stages in order: captions, intro
 * video and a hidden-object scene; buying and placing garden chairs on the island plus a dialogue;
 * finishing the chairs and unlocking a scene. Each stage starts only if the saved tutorial step
 * matches it, so a player who quit mid-funnel resumes at the stage they reached. Stages are
 * chained coroutines built with ContinueWith, where a step may pass a value such as a loaded
 * controller on to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Cliffhanger;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
	using Coroutines = Alsanor.Coroutines.Coroutines;

	public class FunnelTutorialCommand : ICommandAsync
	{
		/// <summary>
		/// Lets both island stages share one island load within a single Execute: the first
		/// TryPreparingIslandForFunnel call sets it and the second returns at once.
		/// </summary>
		private bool isIslandPrepared = false;
		/// <summary>
		/// Holds the garden chairs' level 0 upgrade duration from before SetupPlaceChairsConfig
		/// changed it; -1 means it has not been changed by this instance, so
		/// RevertPlaceChairsConfig has nothing to restore.
		/// </summary>
		private int originalDuration = -1;

		[Inject]
		public SceneLoader SceneLoader { private get; set; }

		[Inject]
		public SceneStateService SceneStateService { private get; set; }

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		[Inject]
		public IBackButtonService BackButtonService { private get; set; }

		[Inject]
		public IsoItemConfigService IsoItemConfigService { private get; set; }

		[Inject]
		public LoadingController LoadingController { private get; set; }

		[Inject]
		public IGameStateService GameStateService { private get; set; }

		[Inject]
		public ConstantsService ConstantsService { private get; set; }

		[Inject]
		public TutorialStateService TutorialStateService { private get; set; }

		[Inject]
		public ITrackingService TrackingService { private get; set; }

		[Inject]
		public AudioService AudioService { private get; set; }

		[Inject]
		public AssetBundleService AssetBundleService { private get; set; }

		[Inject]
		public IAdjustService AdjustService { private get; set; }

		[Inject]
		public IFacebookService FacebookService { private get; set; }

		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

		[Inject]
		public FunnelIsoItemDownloader IsoItemDownloader { private get; set; }

		[Inject]
		public UICameraService UICameraService { private get; set; }

		public IEnumerator Execute()
		{
			// Breadcrumb for error reports, so later failures show they happened inside the
			// funnel.
			ErrorAnalyticsService.AddBreadcrumb("start funnel");
			// Setup and revert bracket the whole funnel: nothing is serialised and the back button
			// stays locked until every stage that applies has finished.
			ApplyTutorialSetup();
			yield return TryToStartAnyTutorial();
			RevertTutorialSetup();
		}

		public void ApplyTutorialSetup()
		{
			// The button is disabled and also locked while stages run; stages enable it only
			// around the long screens and disable it again afterwards.
			BackButtonService.Disable(false);
			BackButtonService.IsLocked = true;
			GameStateService.StopSerialising();
		}

		public void RevertTutorialSetup()
		{
			// Undoes ApplyTutorialSetup in reverse order: unlock before Enable.
			BackButtonService.IsLocked = false;
			BackButtonService.Enable(false);
			GameStateService.ResumeSerialising();
		}

		private IEnumerator TryToStartAnyTutorial()
		{
			// Keeps the device screen awake for the whole funnel; the system setting comes back at
			// the end of this method.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			// The step is read again before each block, so once one stage writes the next step,
			// the following block runs in the same call. Starting at StartStep runs all three
			// stages; starting at FinishChairsOnIslandStep runs only the last.
			if(TutorialStateService.GetCurrentStep() == FunnelConstants.StartStep)
			{
				BackButtonService.Enable(true);
				// Notifications are blocked before the captions; the last stage resets the
				// notification providers.
				InjectionFactory.Create<BlockNotificationsCommand>().Execute();

				yield return Captions()
					.ContinueWith(() => HiddenObjectGameplay())
					.ContinueWith(() => {
						// The step is saved only after the hidden-object scene ends, so quitting
						// earlier restarts from the captions.
						UpdateFunnelStep(FunnelConstants.PlaceChairsOnIslandStep);
					});

				BackButtonService.Disable(true);
			}
			
			if(TutorialStateService.GetCurrentStep() == FunnelConstants.PlaceChairsOnIslandStep)
			{
				// If the funnel resumes at this step the island must load first;
				// PlaceChairsOnIsland assumes an island scene with a loading screen still shown.
				yield return TryPreparingIslandForFunnel()
					.ContinueWith(() => PlaceChairsOnIsland())
					.ContinueWith(() => {
						// Saved before the dialogue, so a restart after placing the chairs skips
						// the dialogue and goes to the last stage.
						UpdateFunnelStep(FunnelConstants.FinishChairsOnIslandStep);
					})
					.ContinueWith(() => {
						BackButtonService.Enable(true);
					})
					.ContinueWith(() => ShowFunnelDialogue())
					.ContinueWith(() => {
						BackButtonService.Disable(true);
					});
			}
			
			if(TutorialStateService.GetCurrentStep() == FunnelConstants.FinishChairsOnIslandStep)
			{
				// After the second stage in the same run this returns an empty coroutine, because
				// isIslandPrepared is already true.
				yield return TryPreparingIslandForFunnel()
					.ContinueWith(() => FinishChairsOnIsland())
					.ContinueWith(() => {
						InjectionFactory.Create<RestoreIslandUIButtonsCommand>().Execute();
					})
					.ContinueWith(() => {
						// The funnel's last step write; the completion events are sent only after
						// it.
						UpdateFunnelStep(FunnelConstants.UnlockSeasonStep);
					})
					.ContinueWith(() => {
						InjectionFactory.Create<ResetNotificationProvidersCommand>().Execute();
					})
					.ContinueWith(() => {
						AdjustService.Track(AdjustEventConstants.FunnelCompleted);
					})
					.ContinueWith(() => {
						FacebookService.Track(FacebookEventConstants.FunnelCompleted);
					});
			}
			
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		IEnumerator LoadIntroMusic()
		{
			// Loads the intro clip and discards it, so the chain in IntroVideo waits for the load
			// before it hides the loading screen and starts the video.
			return AssetBundleService.LoadAssetAsyncIfAvailable<AudioClip>(
				AssetBundleConstants.IntroMusicBundleName, 
				AssetBundleConstants.IntroMusicAssetName, 
				(audioClip) => {}
				);
		}

		IEnumerator PlayIntroMusic()
		{
			// Loads the same clip again and plays it once loading is done.
			return AssetBundleService.LoadAssetAsyncIfAvailable<AudioClip>(
				AssetBundleConstants.IntroMusicBundleName, 
				AssetBundleConstants.IntroMusicAssetName, 
				(audioClip) => {
					AudioService.PlayMusic(audioClip, false);
				}
				);
		}
		
		private IEnumerator IntroVideo()
		{
			// Hides the loading screen and starts the music as a separate coroutine that nobody
			// waits for. It is passed to the cliffhanger controller's Init and is also called
			// after the music loads, before the video plays.
			Action hideLoadingScreen = () => {
				Coroutines.Start(PlayIntroMusic());
				InjectionFactory.Create<HideLoadingScreenCommand>().Execute();
			};

			// The cliffhanger scene is loaded additively, on top of the captions scene that
			// Captions loaded with Single mode.
			return SceneLoader.Load<CliffhangerController>(typeof(CliffhangerRoot), LoadSceneMode.Additive, true)
				.ContinueWith((CliffhangerController controller) => {

					return controller
						.Init(FunnelConstants.IntroAssetName, hideLoadingScreen)
							.ContinueWith(() => LoadIntroMusic())
							.ContinueWith(() => {
								hideLoadingScreen();
								TrackingService.TrackFunnel(FunnelTrackingStep.EndLoadingScreen, false);
								TrackingService.TrackFunnel(FunnelTrackingStep.StartVideo, false);
								return controller.Play();
							})
							.ContinueWith(() => {
								TrackingService.TrackFunnel(FunnelTrackingStep.EndVideo, false);
							});
				});
		}

		private IEnumerator Captions()
		{
			// The UI camera stays off during the captions and video and is switched back on only
			// after the video ends.
			UICameraService.SetActive(false);

			// Old progress callbacks are cleared first, so the loading bar reports only
			// CaptionsLoadProgress.
			LoadingController.ClearProgressCallbacks();
			LoadingController.RegisterLoadingProgressReporter(LoadingID.FunnelCaptions, CaptionsLoadProgress);

			return SceneLoader.Load<FunnelCaptionsController>(typeof(FunnelCaptionsRoot), LoadSceneMode.Single, false)
				.ContinueWith((FunnelCaptionsController controller) => {
					return IntroVideo()
						.ContinueWith(() => {
							UICameraService.SetActive(true);
						})
						.ContinueWith(() => {
							// Iso item downloads start in the background here, so they run while
							// the player reads the captions.
							DownloadIsoItems();
							return controller.Await();
						});
				})
				.ContinueWith(() => {
					TrackingService.TrackFunnel(FunnelTrackingStep.StartLoadingScreen_2, false);
				});
		}
		
		private float CaptionsLoadProgress()
		{
			// Checks roots from the latest to load back to the first, giving a coarse three-level
			// progress. Captions loaded but no cliffhanger yet gives 0.44; both loaded gives 0.72;
			// neither gives 0.16.
			if(SceneLoader.HasRootLoaded(typeof(CliffhangerRoot)))
			{
				return 0.72f;
			}
			if(SceneLoader.HasRootLoaded(typeof(FunnelCaptionsRoot)))
			{
				return 0.44f;
			}
			return 0.16f;
		}

		private IEnumerator HiddenObjectGameplay()
		{
			// The scene state is read before loading begins and captured by the InitForFunnel step
			// below.
			SceneState scene = SceneStateService.GetScene(FunnelConstants.FirstSceneId);

			return LoadingController.Display(false, 0.5f)
				.ContinueWith(() => SceneLoader.Load<HiddenObjectController>(typeof(HiddenObjectRoot), LoadSceneMode.Single, true))
				.ContinueWith((controller) => {
					// The controller is returned again, so the next step receives it after the
					// chests are disabled.
					InjectionFactory.Create<DisableSceneChestsCommand>().Execute();
					return controller;
				})
				.ContinueWith((controller) => controller.InitForFunnel(scene))
				.ContinueWith(() => {
					InjectionFactory.Create<HideQuitButtonCommand>().Execute();
				})
				.ContinueWith(() => {
					InjectionFactory.Create<CustomizeTutorialHighscoreScreenCommand>().Execute();
				})
				.ContinueWith(() => InjectionFactory.Create<WaitForStartSceneCommand>().Execute())
				.ContinueWith(() => InjectionFactory.Create<HintFirstItemsCommand>().Execute())
				.ContinueWith(() => InjectionFactory.Create<WaitForFinishSceneCommand>().Execute())
				.ContinueWith(() => {
					// Chests come back after the scene is finished and before the highscore screen
					// reaches its final state.
					InjectionFactory.Create<EnableSceneChestsCommand>().Execute();
				})
				.ContinueWith(() => InjectionFactory.Create<AwaitHighscoreScreenFinalStateCommand>().Execute())
				.ContinueWith(() => {
					InjectionFactory.Create<ShowBackToIslandHighlightCommand>().Execute();
				})
				.ContinueWith(() => InjectionFactory.Create<AwaitHighscoreIslandButtonTouchCommand>().Execute());
		}

		private void DownloadIsoItems()
		{
			// Started as a separate coroutine and not waited on. A failed download only leaves a
			// breadcrumb and does not stop the funnel.
			Coroutines.Start(
				InjectionFactory.Create<DownloadIsoItemsCommand>(IsoItemDownloader, true).Execute()
					.Catch((Exception exception) => {
						ErrorAnalyticsService.AddBreadcrumb("Couldn't download iso items in background, will try again later");
					})
				);
		}
		
		private IEnumerator PlaceChairsOnIsland()
		{
			// The config change has to happen before the shop opens, so that the chairs bought
			// during the tutorial use the tutorial timer and have a highlighted buy button.
			SetupPlaceChairsConfig();
			TrackingService.TrackFunnel(FunnelTrackingStep.EndLoadingScreen_3, false);
			InjectionFactory.Create<HideLoadingScreenCommand>().Execute();

			// WaitForSeconds is wrapped as an IEnumerator, so the chain can begin with a delay
			// before the shop button is highlighted.
			return ((IEnumerator)Coroutines.Yield(new WaitForSeconds(FunnelConstants.SpeechBubbleDelay)))
				.ContinueWith(() => {
					InjectionFactory.Create<HighlightShopButtonCommand>().Execute();
				})
				.ContinueWith(() => new WaitForSeconds(FunnelConstants.SpeechBubbleDelay))
				.ContinueWith(() => InjectionFactory.Create<ShowFunnelSpeechBubbleCommand>("tutorial.funnel_island1", FunnelSpeechBubbleController.Position.BottomLeft).Execute())
				.ContinueWith(() => {
					TrackingService.TrackFunnel(FunnelTrackingStep.IslandOpened, false);
				})
				.ContinueWith(() => InjectionFactory.Create<AwaitShopButtonTouchCommand>().Execute())
				.ContinueWith(() => {
					// Each speech bubble is hidden by the same position it was shown with.
					InjectionFactory.Create<HideFunnelSpeechBubbleCommand>(FunnelSpeechBubbleController.Position.BottomLeft).Execute();
				})
				.ContinueWith(() => {
					InjectionFactory.Create<FadeOutShopButtonCommand>().Execute();
				})
				.ContinueWith(() => InjectionFactory.Create<ShowFunnelShopCommand>().Execute())
				.ContinueWith(() => InjectionFactory.Create<AwaitShopCardTouchCommand>().Execute())
				.ContinueWith(() => {
					InjectionFactory.Create<BuyGardenChairsCommand>().Execute();
				})
				.ContinueWith(() => {
					InjectionFactory.Create<LookAtChairsCommand>().Execute();
				})
				.ContinueWith(() => {
					InjectionFactory.Create<CustomiseTutorialContextMenuCommand>().Execute();
				})
				.ContinueWith(() => InjectionFactory.Create<ShowFunnelSpeechBubbleCommand>("tutorial.funnel_island2", FunnelSpeechBubbleController.Position.TopCenter).Execute())
				.ContinueWith(() => InjectionFactory.Create<AwaitGardenChairPlacementTouchCommand>().Execute())
				.ContinueWith(() => {
					InjectionFactory.Create<HideFunnelSpeechBubbleCommand>(FunnelSpeechBubbleController.Position.TopCenter).Execute();
				})
				.ContinueWith(() => {
					InjectionFactory.Create<PlaceGardenChairsCommand>().Execute();
				})
				.ContinueWith(() => {
					// Undoes the context-menu changes made for the tutorial once the chairs are
					// placed.
					InjectionFactory.Create<RevertTutorialCustomisationCommand>().Execute();
				})
				.ContinueWith(() => AwaitConstants.WaitOneSecond)
				.ContinueWith(() => {
					TrackingService.TrackFunnel(FunnelTrackingStep.FadeToBlack, false);
				});
		}
		
		private IEnumerator ShowFunnelDialogue()
		{
			// The loading screen covers the island before it is hidden; touch is unblocked only
			// while the dialogue runs and blocked again once the loading screen is back.
			return LoadingController.Display(true, FunnelConstants.WaitUntilDialogueAppears)
				.ContinueWith(() => {
					InjectionFactory.Create<SetIslandVisibleCommand>(false).Execute();
				})
				.ContinueWith(() => {
					InjectionFactory.Create<UnblockTouchInFunnelCommand>().Execute();
				})
				.ContinueWith(() => InjectionFactory.Create<ShowFunnelDialogueCommand>().Execute())
				.ContinueWith(() => LoadingController.Display(true, 0.5f))
				.ContinueWith(() => InjectionFactory.Create<BlockTouchInFunnelCommand>().Execute())
				.ContinueWith(() => {
					InjectionFactory.Create<SetIslandVisibleCommand>(true).Execute();
				})
				.ContinueWith(() => InjectionFactory.Create<HideDialogueSceneCommand>().Execute());
		}

		private IEnumerator FinishChairsOnIsland()
		{
			// The only two buttons the player may press on the scene-unlock popup; the button that
			// was pressed decides the branch in SceneUnlockCloseOrInvestigate.
			List<FunnelTouchOverlayButton> sceneUnlockButtons = new List<FunnelTouchOverlayButton> {
					FunnelConstants.SceneUnlockCloseButton,
					FunnelConstants.SceneUnlockInvestigateButton
				};
	
			// Sets the chairs' build timer first, then waits GardenChairsEndTimer seconds with
			// touch blocked before asking the player to finish the construction.
			return InjectionFactory.Create<SetGardenChairsTimerCommand>().Execute()
				.ContinueWith(() => {
					InjectionFactory.Create<LookAtChairsCommand>().Execute();
				})
				.ContinueWith(() => InjectionFactory.Create<BlockTouchInFunnelCommand>().Execute())
				.ContinueWith(() => LoadingController.Hide())
				.ContinueWith(() => {
					TrackingService.TrackFunnel(FunnelTrackingStep.WaitChairs, false);
				})
				.ContinueWith(() => new WaitForSeconds((float)FunnelConstants.GardenChairsEndTimer))
				.ContinueWith(() => InjectionFactory.Create<ShowFunnelSpeechBubbleCommand>("tutorial.funnel_island3", FunnelSpeechBubbleController.Position.TopCenter).Execute())
				.ContinueWith(() => {
					InjectionFactory.Create<HighlightChairConstructionCommand>(true).Execute();
				})
				.ContinueWith(() => InjectionFactory.Create<AwaitGardenChairsFinishTouchCommand>().Execute())				
				.ContinueWith(() => {
					InjectionFactory.Create<HideFunnelSpeechBubbleCommand>(FunnelSpeechBubbleController.Position.TopCenter).Execute();
				})
				.ContinueWith(() => {
					InjectionFactory.Create<HighlightChairConstructionCommand>(false).Execute();
				})
				.ContinueWith(() => {
					InjectionFactory.Create<AcceptGardenChairsUpgradeCommand>().Execute();
				})
				.ContinueWith(() => {
					// The tutorial duration and buy highlight are restored right after the upgrade
					// is accepted. If the funnel resumed at this stage, originalDuration is still
					// -1 and nothing changes.
					RevertPlaceChairsConfig();
				})
				.ContinueWith(() => InjectionFactory.Create<WaitForSceneControllerCommand>(typeof(SceneUnlockPopupController)).Execute())
				.ContinueWith(() => {
					InjectionFactory.Create<PrepareSceneUnlockPopupCommand>().Execute();
				})
				.ContinueWith(() => new WaitForSeconds((float)FunnelConstants.UnlockScenePopupDuration))
				.ContinueWith(() => {
					TrackingService.TrackFunnel(FunnelTrackingStep.JuneLevelUp, false);
				})
				.ContinueWith(() => InjectionFactory.Create<AwaitMultiTouchCommand>(sceneUnlockButtons).Execute())
				.ContinueWith((FunnelTouchOverlayButton pressedButton) => {
					InjectionFactory.Create<HideUnlockedScenePopupCommand>().Execute();
					return pressedButton;
				})
				.ContinueWith((FunnelTouchOverlayButton pressedButton) => SceneUnlockCloseOrInvestigate(pressedButton))
				.ContinueWith(() => {
					// Both popup branches end by opening the scene browser from the island.
					InjectionFactory.Create<OpenSceneBrowserFromIslandCommand>(new RectTransform()).Execute();
				})
				.ContinueWith(() => {
					TrackingService.TrackFunnel(FunnelTrackingStep.SceneBrowserOpened, false);
				})
				.ContinueWith(() => {
					InjectionFactory.Create<UnblockTouchInFunnelCommand>().Execute();
				});
		}

		private IEnumerator SceneUnlockCloseOrInvestigate(FunnelTouchOverlayButton pressedButton)
		{
			// Only the close button adds a guided touch on the play button. For the investigate
			// button an empty coroutine is returned, and the chain goes straight on to the scene
			// browser.
			if(pressedButton == FunnelConstants.SceneUnlockCloseButton)
			{
				InjectionFactory.Create<HideIslandSideUICommand>().Execute();
				InjectionFactory.Create<HighlightPlayButtonCommand>().Execute();
			
				return ((IEnumerator)Coroutines.Yield(new WaitForSeconds(2.0f*FunnelConstants.SpeechBubbleDelay)))
				.ContinueWith(() => InjectionFactory.Create<ShowFunnelSpeechBubbleCommand>("tutorial.funnel_island4", FunnelSpeechBubbleController.Position.BottomRight).Execute())
					.ContinueWith(() => {
						TrackingService.TrackFunnel(FunnelTrackingStep.CloseLevelUpPopup, true);
					})
					.ContinueWith(() => InjectionFactory.Create<AwaitPlayButtonTouchCommand>().Execute())
					.ContinueWith(() => {
						InjectionFactory.Create<HideFunnelSpeechBubbleCommand>(FunnelSpeechBubbleController.Position.BottomRight).Execute();
					});
			}
			return Coroutines.Empty();
		}

		private IEnumerator TryPreparingIslandForFunnel() 
		{
			// Loads and sets up the island only the first time in this command instance; later
			// calls return an empty coroutine.
			if(!isIslandPrepared)
			{
				InjectionFactory.Create<BlockNotificationsCommand>().Execute();

				InjectionFactory.Create<AddQuitFunnelNotificationProviderCommand>().Execute();

				return LoadingController.Display(false, 0.5f)
					.ContinueWith(() => SceneLoader.Load<IslandController>(typeof(IslandRoot), LoadSceneMode.Single, true))
					.ContinueWith((controller) => controller.InitForFunnel())
					.ContinueWith(() => InjectionFactory.Create<PrepareIslandForFunnelCommand>().Execute())
					.ContinueWith(() => TryPreloadDialogues())
					.ContinueWith(() => isIslandPrepared = true);
			}
			return Coroutines.Empty();
		}

		private IEnumerator TryPreloadDialogues()
		{
			// Dialogues are preloaded only when the coming stage shows the funnel dialogue. In the
			// chairs stage this runs before the step moves on, so the check passes there.
			if(TutorialStateService.GetCurrentStep() == FunnelConstants.PlaceChairsOnIslandStep)
			{
				return InjectionFactory.Create<PreloadFunnelDialoguesCommand>().Execute();
			}
			return Coroutines.Empty();
		}

		private IEnumerator TryPrepareIslandForTutorialSeason()
		{
			if(!isIslandPrepared)
			{
				return SceneLoader.Load<IslandController>(typeof(IslandRoot), LoadSceneMode.Single, false)
					.ContinueWith(() => isIslandPrepared = true);
			}
			return Coroutines.Empty();
		}
		
		private void SetupPlaceChairsConfig()
		{
			OptionalResult<IsoItemConfig> gardenChairsConfig = IsoItemConfigService.GetConfig(FunnelConstants.GardenChairsId);
			IsoItemConfig item = gardenChairsConfig.Value;

			// Only level 0 of the upgrade config is changed. Its old duration is kept so
			// RevertPlaceChairsConfig can put it back.
			originalDuration = item.LevelConfigs[0].Upgrade.Duration;
			item.LevelConfigs[0].Upgrade.Duration = FunnelConstants.GardenChairsStartTimer;
			item.HighlightBuyButton = true;
		}

		private void RevertPlaceChairsConfig()
		{
			// Skips the restore when no setup happened in this instance, so a duration that was
			// never saved does not overwrite the config.
			if(originalDuration != -1)
			{
				OptionalResult<IsoItemConfig> gardenChairsConfig = IsoItemConfigService.GetConfig(FunnelConstants.GardenChairsId);
				IsoItemConfig item = gardenChairsConfig.Value;
				item.LevelConfigs[0].Upgrade.Duration = originalDuration;
				item.HighlightBuyButton = false;
			}
		}

		private void UpdateFunnelStep(string step)
		{
			// Saving is turned back on just for the step update, so the new step is persisted, and
			// is then paused again for the rest of the funnel.
			GameStateService.ResumeSerialising();
			InjectionFactory.Create<UpdateTutorialStepCommand>(step).Execute();
			GameStateService.StopSerialising();
		}	
	}
}
