/*
 * Loads the island scene. Before the base initialization it downloads item bundles, seasonal
 * assets and video ads in sequence. Once the child scenes are ready it enables the isometric
 * camera, shows the island HUD, fires the island-loaded trigger and starts loading the deferred
 * sub-scenes. A funnel flag set by InitForFunnel keeps the loading screen up and swaps the
 * deferred scenes for the tutorial set.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using System.Collections;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Landmark;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Shared;
using Alsanor.Adv5.SceneBrowser;
using Alsanor.Adv5.Start;
using Alsanor.Adv5.VideoAds;

namespace Alsanor.Adv5.Island
{
    public class IslandController : SceneController<IslandController, IslandRoot, IslandContext>
    {        
        [Inject]
        public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }

        [Inject]
        public FeatureTriggerController FeatureTriggerController { private get; set; }

        [Inject]
        public LoadingController LoadingController { get; set; }

        [Inject]
        public IslandIsoItemDownloader IsoItemDownloader { private get; set; }

        /// <summary>
        /// Set only by InitForFunnel, before Init runs. ChildrenInitialized reads it to decide
        /// whether to hide the loading screen and which deferred scene list to load.
        /// </summary>
        private bool isInFunnel;
        
        public override IEnumerator Init()
        {
            ErrorAnalyticsService.AddBreadcrumb("load island");
            // Reports scene loading progress under the island loading ID. DownloadIsoItemsCommand
            // may also register its own download monitor separately, under the island-content ID.
            LoadingController.RegisterLoadingProgressReporter(LoadingID.Island, SubSceneLoadProgress);
            
            return InjectionFactory.Create<DownloadIsoItemsCommand>(IsoItemDownloader).Execute()
                .ContinueWith(() => InjectionFactory.Create<DownloadSeasonalAssetsCommand>().Execute())
                .ContinueWith(() => InjectionFactory.Create<PreloadVideoAdsCommand>().Execute())
                .ContinueWith(() => base.Init());
        }

        public IEnumerator InitForFunnel()
        {
            isInFunnel = true;
            return Init();
        }

        public override void Dispose()
        {
            DisposableExtension.SafeDispose(IsoItemViewControllerService);
            base.Dispose();
        }

        public override IEnumerator ChildrenInitialized()
        {
            InjectionFactory.Create<InitDebugToolsCommand>(SceneRoot.DebugToolsPrefab).Execute();
            InjectionFactory.Create<PrepareIslandCommand>().Execute();

            EnableIsoCamera();
            
            return InjectionFactory.Create<DisplayHudCommand>(HudGroupType.Island).Execute()
                .ContinueWith(() => isInFunnel ? Coroutines.Coroutines.Empty() : LoadingController.Hide())
                .ContinueWith(() => base.ChildrenInitialized())
                .ContinueWith(() => FeatureTriggerController.Trigger(TriggerOrigin.IslandLoaded))
                .ContinueWith(StartDeferredSceneLoading);
        }

        private void EnableIsoCamera()
        {
            var isometryController = SceneLoader.GetLoadedController(typeof(IslandIsometryController)) as IslandIsometryController;
            // The cast yields null if the isometry controller is not loaded or has another type.
            // In that case the camera is left unchanged.
            if (isometryController != null)
            {
                isometryController.SceneRoot.IsoCamera.enabled = true;
            }
        }

        private void StartDeferredSceneLoading()
        {
            LoadChildren(isInFunnel ? SceneRoot.GetDeferredTutorialScenes() : SceneRoot.GetDeferredSubScenes()).StartAndCatch();
        }
    }
}
