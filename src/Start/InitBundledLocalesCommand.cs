/*
 * Loads the game locale table shipped in the bundled locales bundle for the current language, and
 * passes the parsed JSON to LocalisationService.Init once loading completes.
 */
namespace Alsanor.Adv5.Start
{
    using Core;
    using System.Collections;

    using Services;
    using Coroutines;

    public class InitBundledLocalesCommand : ICommandAsync
    {
        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public IEnumerator Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("init bundled locales");
            // Called before CurrentBundleLocale is read for the asset path below.
            LocalisationService.InitLanguage();

            // For a locale "en" this gives BundleRoot, then "/locales/en/", then the bundled asset
            // name.
            var localesAssetPath = AssetBundleConstants.BundleRoot + "/locales/" + LocalisationService.CurrentBundleLocale + "/" + AssetBundleConstants.BundledGameLocalesAssetName;

            return AssetBundleService.LoadLocalisation(AssetBundleConstants.BundledGameLocalesBundlePath, localesAssetPath).OnComplete(
                json => {
                    LocalisationService.Init(json);
                }
            );
        }
    }
}
