/*
 * Boots the game from a Unity scene: on Awake it builds the dependency-injection container,
 * injects its own [Inject] properties, and then runs a long chain of commands and service setups.
 * The chain ends in one of four places: loading the island scene, starting the tutorial, showing a
 * forced-update popup, or a hard reload. Bootstrap and the methods it chains return IEnumerators
 * joined with ContinueWith, so each step follows the one before it, and values such as the loaded
 * LoadingController, GameState or BootstrapState are handed to the next step. Loading progress is
 * kept in loadingProgress and polled by a reporter registered with the LoadingController, so
 * ReportBootstrapProgress can only be used after InitLoadingController has run.
 */
using UnityEngine;
using NLog;
using System.Collections;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.ForceUpdate;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Tutorial;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Start;
using Features.SceneBrowser;
using System;

namespace Alsanor.Adv5
{
    public class StartBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The field name hides the NLog.Log type inside this class, which is why the type is
        /// written with its namespace in this initialiser.
        /// </summary>
        private readonly Log Log = NLog.Log.Logger<StartBehaviour>();

        /// <summary>
        /// Serialized Unity field holding the prefabs and sprite libraries handed to the setup
        /// commands; Bootstrap dereferences it, so it must be assigned in the scene.
        /// </summary>
        public StartPrefabs StartPrefabs;

        /// <summary>
        /// Static so that the container built in InitialCrucialSetup can be reached from outside
        /// this component; each run of InitialCrucialSetup replaces it.
        /// </summary>
        public static strange.extensions.injector.impl.InjectionBinder Binder { get; private set; }

        /// <summary>
        /// Created in InitialCrucialSetup from the Binder's injector; every Create call in this
        /// class depends on it, so nothing may run before that method.
        /// </summary>
        protected InjectionFactory InjectionFactory;

        /// <summary>
        /// Injected properties have a public setter for the injector and a private getter; they
        /// stay null until Binder.injector.Inject(this) runs in InitialCrucialSetup.
        /// </summary>
        [Inject]
        public IConfigProvider ConfigProvider { private get; set; }

        [Inject]
        public SceneLoader SceneLoader { protected get; set; }

        [Inject]
        public VersionService VersionService { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public IAuthenticator Authenticator { private get; set; }

        [Inject]
        public AudioRegistry AudioRegistry { private get; set; }

        [Inject]
        public ITrackingService TrackingService { private get; set; }

        [Inject]
        public TutorialStateService TutorialStateService { private get; set; }

        [Inject]
        public IVideoAdsService VideoAdsService { private get; set; }

        [Inject]
        public SocialStateService SocialStateService { private get; set; }

        [Inject]
        public IFacebookService FacebookService { private get; set; }

        /// <summary>
        /// Set once the loading scene has loaded; ReportBootstrapProgress dereferences it, so
        /// progress must not be reported before that step.
        /// </summary>
        private LoadingController LoadingController;
        /// <summary>
        /// Fraction from 0 to 1 read by the Bootstrap progress reporter; through the chain it rises
        /// 0.15, 0.4, 0.5, 0.7, 0.8 and then 1.
        /// </summary>
        private float loadingProgress;

        private void Awake()
        {
            CheckSelectedPlatform();
            // Bootstrap contains no yield, so calling it runs InitialCrucialSetup and the early
            // commands right here, and an exception from those lands in this catch, where it is
            // logged and passed to the global error handler. The chained later steps run after
            // Awake has returned and are not covered by this catch.
            try
            {
                SetRunInBackground();
                CoroutinesExtension.StartAndCatch(Bootstrap());
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);                
                GlobalErrorHandler.Instance.HandleError(e);
                return;
            }

        }

        private void CheckSelectedPlatform()
        {
        }

        private void SetRunInBackground()
        {
        }

        protected virtual IEnumerator Bootstrap()
        {
            // Keeps the screen awake for the whole bootstrap; LoadIsland sets it back to the
            // system setting at the end.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Must come first: it builds the container and fills the injected properties that the
            // following lines use.
            InitialCrucialSetup();

            InjectionFactory.Create<CleanAssetCacheCommand>().Execute();

            InjectionFactory.Create<InitLoggerCommand>(StartPrefabs).Execute();

            Log.Debug("+++ bootstrap start");

            // Tracking is initialised before the first funnel event is sent.
            TrackingService.Init();

            TrackingService.TrackFunnel(FunnelTrackingStep.GameStarted);

            InjectionFactory.Create<InitJsonNetSettingsCommand>().Execute();

            InjectionFactory.Create<InitClientConfigServiceCommand>().Execute();

            // Each step below runs after the one before it. The loading scene is loaded
            // additively, so the start scene stays, and its controller is handed to
            // InitLoadingController. The last step chooses between a forced update and the rest of
            // the bootstrap, using the supported_versions config read after InitSBSServices has
            // run ConfigProvider.Init.
            return InjectionFactory.Create<PreInitAssetBundleServiceCommand>().Execute()
			    .ContinueWith(() => InjectionFactory.Create<InitBundledLocalesCommand>().Execute())
			    .ContinueWith(() => SceneLoader.Load<LoadingController>(typeof(LoadingRoot), LoadSceneMode.Additive))
			    .ContinueWith(loadingController => { InitLoadingController(loadingController); })
                .ContinueWith(() => { ReportBootstrapProgress("loading.ping_start", 0.15f); })
                .ContinueWith(InitSBSServices)
				.ContinueWith(() => { InjectionFactory.Create<InitSchedulerCommand>().Execute(); })
                .ContinueWith(() => { InjectionFactory.Create<UpdateLoadingScreenSBSIdCommand>().Execute(); })
                .ContinueWith(() => ReportBootstrapProgress("loading.load_configs", 0.4f))
                .ContinueWith(() => VersionService.Init(ConfigProvider.GetConfig("supported_versions")))
                .ContinueWith(ForceUpdateOrContinue);
		}

        private void InitLoadingController(LoadingController loadingController)
        {
            LoadingController = loadingController;

            // To allow initialisation of controllers that will report island loading
            LoadingController.RegisterLoadingProgressReporter(LoadingID.Island, () => 0f);
            LoadingController.RegisterLoadingProgressReporter(LoadingID.IslandContent, () => 0f);

			// The lambda reads the field each time it is polled, so the screen sees every later
			// value written by ReportBootstrapProgress, not the value at registration.
			LoadingController.RegisterLoadingProgressReporter(LoadingID.Bootstrap, () => loadingProgress);

			// Started as its own coroutine and not awaited, so the chain goes on while the loading
			// screen is displayed.
			Coroutines.Coroutines.Start(LoadingController.Display(false, 0.5f));
        }

        /// <summary>
        /// Stores the progress for the reporter and changes the loading text; for example
        /// ("loading.load_configs", 0.4f) makes the Bootstrap reporter return 0.4 from then on.
        /// </summary>
        private void ReportBootstrapProgress(string textKey, float progress)
        {
            loadingProgress = progress;
            LoadingController.UpdateText(textKey);
        }

        private void InitialCrucialSetup()
        {
            // A fresh container each run: BindDependenciesCommand receives the binder, the factory
            // and the prefabs to register bindings, and only after that can this component be
            // injected.
            Binder = new strange.extensions.injector.impl.InjectionBinder();
            InjectionFactory = new Core.InjectionFactory(Binder.injector);
            InjectionFactory.Create<BindDependenciesCommand>(Binder, InjectionFactory, StartPrefabs).Execute();
            Binder.injector.Inject(this);

            InjectionFactory.Create<InitErrorAnalyticsCommand>().Execute();
            InjectionFactory.Create<InitLifeCycleServiceCommand>(StartPrefabs.LifeCyclePrefab).Execute();
            InjectionFactory.Create<InitEventSystemCommand>(StartPrefabs.EventSystemPrefab).Execute();
            InjectionFactory.Create<InitBackgroundCameraCommand>(StartPrefabs.BackgroundCamera).Execute();
            InjectionFactory.Create<InitUICameraCommand>(StartPrefabs.UICamera).Execute();

            // Runs last in this method, after the other setup commands.
            InjectionFactory.Create<InitGlobalErrorHandlerCommand>().Execute();
        }

        private IEnumerator InitSBSServices()
        {
            // Both tasks are started while the list is built, so authentication and config
            // initialisation run side by side; Await finishes once both futures have finished, and
            // the callback logs a line when an inner future fails.
            var futures = new List<Future<object>>
			{
				Authenticator.Authenticate().StartAndCatch(),
                ConfigProvider.Init().StartAndCatch()
			};

            return futures.Await().CatchAndThrow(e => {
                UnityEngine.Debug.Log("catched from inner future");
            });
        }

		private IEnumerator ForceUpdateOrContinue()
		{
			// NeedsUpdate is answered from the supported_versions config given to
			// VersionService.Init in the previous step.
			return VersionService.NeedsUpdate() ? ForceUpdate() : ContinueWithBootstrap();
		}

		private IEnumerator ForceUpdate()
		{
			// Loads the update popup as a single scene, replacing the loaded scenes, and
			// initialises it with true; the bootstrap goes no further on this path.
			return SceneLoader.Load<UpdatePopupController>(typeof(UpdatePopupRoot), LoadSceneMode.Single, true)
				.ContinueWith(controller => controller.Init(true));
		}

        private IEnumerator ContinueWithBootstrap()
        {
            // Runs at once when this method is called, before the game state load starts.
            InjectionFactory.Create<InitConfigServicesCommand>().Execute();

            ReportBootstrapProgress("loading.load_game_state", 0.5f);

            // The loaded GameState goes through migration, time travel and state-service setup, in
            // that order, within one step. Afterwards, any BootstrapState other than Continue from
            // the admin tool commands starts the hard reload, while Continue passes an empty
            // coroutine so the chain moves on.
            return GameStateService.Load()
                .ContinueWith((GameState gameState) => {
                    InjectionFactory.Create<MigrateGameStateCommand>(gameState).Execute();
                    InjectionFactory.Create<TimeTravelCommand>(gameState).Execute();
                    InjectionFactory.Create<InitStateServicesCommand>(gameState).Execute();
                })
                .ContinueWith(() => { ReportBootstrapProgress("loading.load_game_state", 0.7f); })
                .ContinueWith(() => InjectionFactory.Create<ApplyAdminToolCommandsCommand>().Execute())
                .ContinueWith(bootstrapState => bootstrapState != BootstrapState.Continue ? ReloadGame() : Coroutines.Coroutines.Empty())
                .ContinueWith(() => TrackingService.GameStateInitialized())
                .ContinueWith(() => InjectionFactory.Create<TryShowUpdateAvailableCommand>().Execute())
                .ContinueWith(() => InjectionFactory.Create<InitAssetBundleServiceCommand>().Execute())
                .ContinueWith(() => ReportBootstrapProgress("loading.download_locales", 0.8f))
                .ContinueWith(() => InjectionFactory.Create<InitAudioServiceCommand>().Execute())
                .ContinueWith(DownloadAssetsBundles)
                .ContinueWith(() =>
                {
                    // These setup commands run together in one step, after the locale and SFX
                    // downloads have finished.
                    InjectionFactory.Create<InitLocalNotificationServiceCommand>().Execute();
                    InjectionFactory.Create<InitAdjustServiceCommand>().Execute();
                    InjectionFactory.Create<InitRewardFactoryCommand>(StartPrefabs.RewardsSpriteLibrary, StartPrefabs.MaterialsSpriteLibrary).Execute();
                    InjectionFactory.Create<InitBackButtonService>().Execute();
                    InjectionFactory.Create<InitHelpshiftServiceCommand>().Execute();
                    InjectionFactory.Create<UpdateSeasonalStateCommand>().Execute();
                })
				.ContinueWith(() => VideoAdsService.Init())
                .ContinueWith(() => InjectionFactory.Create<InitFacebookServiceCommand>().Execute())
                .ContinueWith(() =>
                {
                    InjectionFactory.Create<InitIdentityServiceCommand>().Execute();
                    InjectionFactory.Create<InitInAppPurchasingServiceCommand>().Execute();
                })
                .ContinueWith(() => InjectionFactory.Create<InitBlurControllerCommand>().Execute())
                .ContinueWith(() => ReportBootstrapProgress("loading.create_user", 1))
                .ContinueWith(() => InjectionFactory.Create<TryShowLoginCommand>().Execute())
				.ContinueWith(bootstrapState => HandleLoginResult(bootstrapState));
        }

        /// <summary>
        /// Only a Continue result from the login step goes on to the identity check; any other
        /// result ends the chain with an empty coroutine.
        /// </summary>
        private IEnumerator HandleLoginResult(BootstrapState bootstrapState)
        {
            if(bootstrapState == BootstrapState.Continue)
            { 
                return InjectionFactory.Create<PerformIdentityCheckCommand>().Execute()
                .ContinueWith(identityState => HandleIdentityResult(identityState));
            }
            return Coroutines.Coroutines.Empty();
        }

        private IEnumerator HandleIdentityResult(BootstrapState identityState)
        {
            if(identityState == BootstrapState.Continue)
            {
                    
                // When logged in to Facebook, the Facebook id goes to tracking and the game state
                // is saved with a callback from the Facebook state service before the achievement
                // step.
                if (FacebookService.IsLoggedIn())
                {
                    TrackingService.SetFacebookId(FacebookService.FacebookId());
                    GameStateService.Save(SocialStateService.FacebookStateService.SetGameStateFacebookUserId);
				}

				return InjectionFactory.Create<InitAchievementServiceCommand>().Execute()
					.ContinueWith(() => LoadIslandOrStartTutorial())
					.ContinueWith(() => GameStateService.RegisterLifeCycleEvent());
            }
            else
            {
                // A non-Continue identity result restarts the game through the hard reload scene.
                return ReloadGame();
            }
        }

        private IEnumerator DownloadAssetsBundles()
        {
            // The locale download and the SFX download are started together; the returned
            // coroutine waits for both.
            var futures = new List<Future<object>>
            {
                Coroutines.Coroutines.Start(InjectionFactory.Create<DownloadLatestLocalesCommand>().Execute()),
                Coroutines.Coroutines.Start(AudioRegistry.DownloadSFX())
            };

            return futures.Await();
        }

        protected virtual IEnumerator LoadIslandOrStartTutorial()
        {
            // The tutorial path is taken only while the tutorial is active and the current step is
            // not the season-unlock step; at that step the island is loaded instead.
            var isInTutorial = TutorialStateService.IsInTutorial() && TutorialStateService.GetCurrentStep() != FunnelConstants.UnlockSeasonStep;
            return isInTutorial ? StartTutorial() : LoadIsland();
        }

        protected IEnumerator LoadIsland()
        {
            // Both commands run immediately, before the island scene starts loading.
            InjectionFactory.Create<InitSalesCommand>().Execute();
            InjectionFactory.Create<EnergyDiscountFunnelFlagNewSessionCommand>().Execute();

            return SceneLoader.Load<IslandController>(typeof(IslandRoot))
                .ContinueWith(() => Log.Debug("+++ bootstrap done"))
                .ContinueWith(() =>
                {
                    // Undoes the NeverSleep set in Bootstrap once the island has loaded.
                    var timeout = SleepTimeout.SystemSetting;
                    Screen.sleepTimeout = timeout;
                    return timeout;
                });
        }

        private IEnumerator StartTutorial()
        {
            return InjectionFactory.Create<FunnelTutorialCommand>().Execute();
        }

        private IEnumerator ReloadGame()
        {
            // Loads the hard reload scene; its controller is not used here.
            return SceneLoader.Load<HardReload.HardReloadController>(typeof(HardReload.HardReloadRoot));
        }
    }
}
