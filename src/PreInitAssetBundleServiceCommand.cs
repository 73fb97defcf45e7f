/*
 * Adds an error-analytics breadcrumb, then returns the asset bundle service's PreInit enumerator,
 * so the caller drives the pre-initialisation by iterating it.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5
{
    public class PreInitAssetBundleServiceCommand : ICommandAsync
    {
        [Inject] public AssetBundleService AssetBundleService { private get; set; }
        [Inject] public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public IEnumerator Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("pre init asset bundles");
            return AssetBundleService.PreInit();
        }
    }
}
