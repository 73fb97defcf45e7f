/*
 * Registers the game's services with the StrangeIoC injection binder so that the start commands
 * can receive them through [Inject] properties. Execute runs the Bind helpers in a set sequence.
 * ToSingleton bindings leave it to the binder to create and share one instance, while ToValue
 * bindings register an object built right here. Platform-specific helpers come in families
 * (mobile, WebGL, Null or Fallback) that bind the same key to different implementations. Execute
 * reaches only the default, mobile, Android and Google Play members of those families.
 */
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
    using Cliffhanger;
    using Core;
    using Island;
    using strange.extensions.injector.api;
    using strange.extensions.injector.impl;


    public class BindDependenciesCommand : ICommand
    {
        readonly InjectionBinder binder;
        readonly InjectionFactory injectionFactory;
        /// <summary>
        /// Read only by BindVideoPlayer, which passes its VideoPlayerPrefab to the video player
        /// service.
        /// </summary>
        readonly StartPrefabs startPrefabs;

        public BindDependenciesCommand(
            InjectionBinder binder,
            InjectionFactory factory,
            StartPrefabs startPrefabs)
        {
            this.binder = binder;
            injectionFactory = factory;
            this.startPrefabs = startPrefabs;
        }

        /// <summary>
        /// Objects bound with ToValue are constructed in this order as Execute runs, while
        /// ToSingleton bindings leave construction to the binder.
        /// </summary>
        public void Execute()
        {
            BindCore();
            BindGeneralServices();
            BindVideoAdsService();
            BindHelpshiftService();
            BindFacebookService();
            BindAdjustService();
            BindBackButtonService();
            BindConfigProvider();
            BindConfigServices();
            BindPersistenceStore();
            BindGameStateServices();
            BindAdditionalBucketStateServices();
            BindGlobalFactories();
            BindVideoPlayer();
            BindInAppPurchasingService();
            BindIsoItemDownloader();
            BindFullscreenService();
            BindAchievementService();
        }

        void BindCore()
        {
            // Binding the container's own injector and the factory given to the constructor lets
            // injected objects resolve further dependencies or create instances themselves.
            binder.Bind<IInjector>().ToValue(binder.injector);
            binder.Bind<InjectionFactory>().ToValue(injectionFactory);
            binder.Bind<SceneLoader>().ToSingleton();
            binder.Bind<PopupLoader>().ToSingleton();
            // The scheduler is created once here and shared by every class that injects
            // IScheduler.
            binder.Bind<IScheduler>().ToValue(new Scheduler());
        }

        /// <summary>
        /// Delegates to the mobile provider; the WebGL helper below binds the same IConfigProvider
        /// key to another implementation.
        /// </summary>
        void BindConfigProvider() {
            BindMobileConfigProvider();
        }

        void BindGeneralServices()
        {
            // Supplies IAuthenticator, IErrorAnalyticsService and IAdminToolService; the start
            // commands inject IErrorAnalyticsService to record breadcrumbs.
            BindDefaultGeneralServices();
            binder.Bind<ITrackingService>().ToValue(new SBSTrackingService());
            binder.Bind<TrackingSession>().ToSingleton();
            binder.Bind<LifeCycleService>().ToSingleton();
            binder.Bind<EventSystemService>().ToSingleton();
            binder.Bind<UICameraService>().ToSingleton();
            binder.Bind<AssetBundleService>().ToSingleton();
            binder.Bind<LocalisationService>().ToSingleton();
            binder.Bind<AudioService>().ToSingleton();
            binder.Bind<AudioRegistry>().ToSingleton();
            binder.Bind<ClueImageService>().ToSingleton();
            binder.Bind<Dialogues.DialogueResourceLoader>().ToSingleton();
            binder.Bind<Hud.HudViewControllerService>().ToSingleton();
            binder.Bind<LocalNotificationService>().ToSingleton();
            binder.Bind<Shared.FeatureTriggerController>().ToSingleton();
        }

        void BindVideoAdsService() {
            binder.Bind<IVideoAdsService>().ToValue(new MobileVideoAdsService());
        }

        void BindFacebookService()
        {
            binder.Bind<IFacebookService>().ToValue(new FacebookService());
            // IIdentityService is bound here next to Facebook, using the mobile implementation.
            binder.Bind<IIdentityService>().ToValue(new MobileIdentityService());
        }

        void BindHelpshiftService() {
            BindMobileHelpshiftService();
        }

        void BindAdjustService() {
            BindMobileAdjustService();
        }

        void BindBackButtonService() {
            BindAndroidBackButtonService();
        }

        void BindConfigServices() {
            binder.Bind<ConstantsService>().ToSingleton();
            binder.Bind<IsoItemConfigService>().ToSingleton();
            binder.Bind<MaterialConfigService>().ToSingleton();
            binder.Bind<CDNConfigService>().ToSingleton();
            binder.Bind<ObstacleRewardConfigService>().ToSingleton();
            binder.Bind<CharacterConfigService>().ToSingleton();
            binder.Bind<RegionConfigService>().ToSingleton();
            binder.Bind<ChapterConfigService>().ToSingleton();
            binder.Bind<SceneConfigService>().ToSingleton();
            binder.Bind<SceneDifficultyConfigService>().ToSingleton();
            binder.Bind<SceneScoringConfigService>().ToSingleton();
            binder.Bind<SceneChestConfigService>().ToSingleton();
            binder.Bind<SeasonalConfigService>().ToSingleton();
            binder.Bind<StarBoxConfigService>().ToSingleton();
            binder.Bind<DialogueConfigService>().ToSingleton();
            binder.Bind<EnergyOfferConfigService>().ToSingleton();
            binder.Bind<VersionService>().ToSingleton();
            binder.Bind<ClientConfigService>().ToSingleton();
            binder.Bind<StoreProductConfigService>().ToSingleton();
            binder.Bind<SaleConfigService>().ToSingleton();
            binder.Bind<PhotobookConfigService>().ToSingleton();

            binder.Bind<ConfigVersionService>().ToSingleton();
            binder.Bind<LandmarkMigrationConfigService>().ToSingleton();

        }

        void BindGameStateServices()
        {
            // IGameStateService is built immediately as a single instance, whereas the state
            // services below are singletons the binder creates.
            binder.Bind<IGameStateService>().ToValue(new GameStateService());
            binder.Bind<MetaStateService>().ToSingleton();
            binder.Bind<IsoItemStateService>().ToSingleton();
            binder.Bind<CurrencyStateService>().ToSingleton();
            binder.Bind<MaterialStateService>().ToSingleton();
            binder.Bind<SceneStateService>().ToSingleton();
            binder.Bind<EnergyStateService>().ToSingleton();
            binder.Bind<FlowerStateService>().ToSingleton();
            binder.Bind<StarBoxStateService>().ToSingleton();
            binder.Bind<SeasonalStateService>().ToSingleton();
            binder.Bind<InventoryStateService>().ToSingleton();
            binder.Bind<CacheStateService>().ToSingleton();
            binder.Bind<TutorialStateService>().ToSingleton();
            binder.Bind<PaymentStateService>().ToSingleton();
            binder.Bind<SettingsStateService>().ToSingleton();
            binder.Bind<SaleStateService>().ToSingleton();
            binder.Bind<PhotobookStateService>().ToSingleton();
            binder.Bind<ClientUpdateStateService>().ToSingleton();
            binder.Bind<TimeTravelStateService>().ToSingleton();
            binder.Bind<SocialStateService>().ToSingleton();
        }

        void BindAdditionalBucketStateServices() {
            binder.Bind<ChapterStateService>().ToSingleton();
            binder.Bind<ProfileStateService>().ToSingleton();
        }

        void BindPersistenceStore() {
            BindMobilePersistenceStore();
        }

        void BindGlobalFactories() {
            binder.Bind<RewardControllerFactory>().ToSingleton();
        }

        void BindVideoPlayer() {
            // The video player is constructed during binding, so startPrefabs and its
            // VideoPlayerPrefab must already be set when Execute runs.
            binder.Bind<IVideoPlayer>().ToValue(new VideoPlayerService(startPrefabs.VideoPlayerPrefab));
        }

        void BindInAppPurchasingService() {
            // Google Play is picked from the family of payment-validation helpers, each of which
            // binds IPaymentValidationService, before the store listener instance and the
            // purchasing singleton are bound.
            BindGooglePlayPaymentValidation();
            binder.Bind<StoreListener>().ToValue(new DefaultStoreListener());
            binder.Bind<InAppPurchasingService>().ToSingleton();
        }

        void BindFullscreenService() {
            // Full-screen handling is bound to the Null implementation in this setup.
            binder.Bind<IFullscreenService>().ToValue(new NullFullscreenService());
        }

        void BindAchievementService() {
            binder.Bind<IAchievementService>().ToValue(new GooglePlayGamesAchievementService());
        }

        /// <summary>
        /// Differs from BindDefaultGeneralServices only in the authenticator type; the error
        /// analytics and admin tool bindings are the same.
        /// </summary>
        void BindWebGLGeneralServices()
        {
            binder.Bind<IAuthenticator>().ToValue(new WebGLAuthenticator());
            binder.Bind<IErrorAnalyticsService>().ToValue(new SBSErrorAnalyticsService());
            binder.Bind<IAdminToolService>().ToValue(new SBSAdminToolService());
        }

        void BindDefaultGeneralServices()
        {
            binder.Bind<IAuthenticator>().ToValue(new SBSAuthenticator());
            binder.Bind<IErrorAnalyticsService>().ToValue(new SBSErrorAnalyticsService());
            binder.Bind<IAdminToolService>().ToValue(new SBSAdminToolService());
        }

        void BindMobileHelpshiftService()
        {
            binder.Bind<IHelpshiftService>().ToValue(new HelpshiftService());
        }

        void BindFallbackHelpshiftService() {
            binder.Bind<IHelpshiftService>().ToValue(new NullHelpshiftService());
        }

        void BindWebGLHelpshiftService()
        {
            binder.Bind<IHelpshiftService>().ToValue(new WebGLHelpshiftService());
        }

        void BindFallbackAdjustService()
        {
            binder.Bind<IAdjustService>().ToValue(new NullAdjustService());
        }

        void BindMobileAdjustService()
        {
            binder.Bind<IAdjustService>().ToValue(new MobileAdjustService());
        }

        void BindFallbackBackButtonService()
        {
            binder.Bind<IBackButtonService>().ToValue(new NullBackButtonService());
        }

        void BindAndroidBackButtonService()
        {
            binder.Bind<IBackButtonService>().ToValue(new AndroidBackButtonService());
        }

        void BindEditorConfigProvider() {
        }

        void BindMobileConfigProvider() {
            binder.Bind<IConfigProvider>().ToValue(new SBSConfigProvider());
        }

        void BindWebGLConfigProvider() {
            binder.Bind<IConfigProvider>().ToValue(new WebGLConfigProvider());
        }

        void BindMobilePersistenceStore() {
            // One proxy instance is bound under both IPersistenceStore and IPersistenceStoreProxy,
            // so code injecting either interface shares the same object and its state.
            var proxy = new MobilePersistenceStoreProxy();
            binder.Bind<IPersistenceStore>().ToValue(proxy);
            binder.Bind<IPersistenceStoreProxy>().ToValue(proxy);
        }

        void BindWebGLPersistenceStore() {
            // Same dual binding as the mobile variant, with the WebGL proxy.
            var proxy = new WebGLPersistenceStoreProxy();
            binder.Bind<IPersistenceStore>().ToValue(proxy);
            binder.Bind<IPersistenceStoreProxy>().ToValue(proxy);
        }

        void BindNullPaymentValidation() {
            binder.Bind<IPaymentValidationService>().ToValue(new NullPaymentValidationService());
        }

        void BindFacebookPaymentValidation() {
            binder.Bind<IPaymentValidationService>().ToValue(new FacebookPaymentValidationService());
        }

        void BindGooglePlayPaymentValidation() {
            binder.Bind<IPaymentValidationService>().ToValue(new GooglePlayPaymentValidationService());
        }

        void BindAppStorePaymentValidation() {
            binder.Bind<IPaymentValidationService>().ToValue(new AppStorePaymentValidationService());
        }

        void BindIsoItemDownloader() {
            binder.Bind<FunnelIsoItemDownloader>().ToSingleton();
        }

    }
}
