/*
 * Initialises the asset bundle service in one of two modes: full Init once scene "002-01" is
 * unlocked in the scene state, otherwise InitForFunnel. It returns that call's coroutine for the
 * caller to run.
 */
namespace Alsanor.Adv5.Start
{
    using Core;
    using Services;
    using System.Collections;

    public class InitAssetBundleServiceCommand : ICommandAsync
    {
        [Inject]
        public SceneStateService SceneStateService { private get; set; }

        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public IEnumerator Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("init asset bundle service");
            if (SceneStateService.HasUnlocked("002-01"))
            {
                return AssetBundleService.Init();
            }

            return AssetBundleService.InitForFunnel();
        }
    }
}
