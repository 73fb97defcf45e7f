/*
 * Downloads the current language's game, photobook and landmark locale tables from asset bundles
 * and merges them into LocalisationService. Execute runs one download pass. On the CI environment
 * with the development-localisation PlayerPrefs flag set, it then runs a second pass against the
 * development bundles. Each pass builds a dictionary keyed by asset path with empty results and
 * starts one download per key; the download callbacks write their JSON back into that dictionary.
 * After every download in the pass finishes, the three tables are added to the localisation
 * service.
 */
namespace Alsanor.Adv5.Start
{
    using Core;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

    using Services;

    using Coroutines;
    using Foundation.Json;
    using NLog;

    public class DownloadLatestLocalesCommand : ICommandAsync
    {
        /// <summary>
        /// Shared between a pass's download callbacks and its completion step; replaced at the
        /// start of each pass.
        /// </summary>
        Dictionary<string, OptionalResult<JSONNode>> localeDownloads;
        /// <summary>
        /// Set by GetLocalesToDownload and used in the completion step to pick results out of
        /// localeDownloads.
        /// </summary>
        string gameLocalesPath;
        string photobookLocalesPath;
        string landmarkLocalesPath;

        readonly Log Log = Log.Logger<DownloadLatestLocalesCommand>();

        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public IEnumerator Execute()
        {
            ErrorAnalyticsService.AddBreadcrumb("download locales");
            LocalisationService.InitLanguage();
            // The development pass starts only after the normal pass completes, so its tables are
            // added after the normal ones.
            return ExecuteLocaleDownloads().ContinueWith(() =>
                IsUsingDevelopmentLocalisation() ? ExecuteLocaleDownloads(true) : Coroutines.Empty());
        }

        private IEnumerator ExecuteLocaleDownloads(bool isDevelopmentLoca = false)
        {
            Log.Info("begin locale downloads" + (isDevelopmentLoca ? " using development loca" : string.Empty));
            localeDownloads = GetLocalesToDownload(isDevelopmentLoca);
            return Coroutines.StartAllAndAwait(localeDownloads, kvp => DownloadAndExtractLocale(kvp.Key, isDevelopmentLoca))
                .ContinueWith(() =>
                    {
                        // Only the game table is read with Value; the photobook and landmark
                        // entries go through ValueOrDefault. An entry keeps OptionalResult.None
                        // when its download failed.
                        LocalisationService.AddGameLocales(localeDownloads[gameLocalesPath].Value);
                        LocalisationService.AddGameLocales(localeDownloads[photobookLocalesPath].ValueOrDefault);
                        LocalisationService.AddGameLocales(localeDownloads[landmarkLocalesPath].ValueOrDefault);
                    });
        }

        private Dictionary<string, OptionalResult<JSONNode>> GetLocalesToDownload(bool isDevelopmentLoca)
        {
            gameLocalesPath = GetGameLocalesPath(isDevelopmentLoca);
            // The photobook path takes no development flag, so both passes use the same photobook
            // asset path.
            photobookLocalesPath = GetPhotobookLocalesPath();
            landmarkLocalesPath = GetLandmarkLocalesPath(isDevelopmentLoca);

            return new Dictionary<string, OptionalResult<JSONNode>> {
                { gameLocalesPath, OptionalResult.None },
                { photobookLocalesPath, OptionalResult.None },
                { landmarkLocalesPath, OptionalResult.None }
            };
        }

        private string GetGameLocalesPath(bool isDevelopmentLoca) {
            return Path.Combine(AssetBundleConstants.BundleRoot, GetLocaleBundleAssetPath(AssetBundleConstants.GameLocalesAssetName, isDevelopmentLoca));
        }

        private string GetPhotobookLocalesPath() {
            var photobookLocalesPath = AssetBundleConstants.BundleRoot + "/locales/" + LocalisationService.CurrentBundleLocale + "/";
            photobookLocalesPath += AssetBundleConstants.PhotobookLocalesAssetName;

            return photobookLocalesPath;
        }

        private string GetLandmarkLocalesPath(bool isDevelopmentLoca) {
            return Path.Combine(AssetBundleConstants.BundleRoot, GetLocaleBundleAssetPath(AssetBundleConstants.LandmarksLocalesAssetName, isDevelopmentLoca));
        }

        private IEnumerator DownloadAndExtractLocale(string localePath, bool isDevelopmentLoca)
        {
            string bundlePath = GetBundlePath(isDevelopmentLoca);
            return AssetBundleService.LoadLocalisation(bundlePath, localePath).ContinueWith<JSONNode, OptionalResult<JSONNode>>(json =>
            {
                var result = OptionalResult.Create(json);
                // Writes the result back under the key this download was started for.
                localeDownloads[localePath] = result;
                return result;
            }).Catch(e => Log.Warn("unable to load and extract bundle {0}", localePath));
        }

        private string GetBundlePath(bool isDevelopmentLoca) {
            // The bundle name is used as a format twice. It is first placed into "locale/{0}",
            // then that result is formatted with CurrentBundleLocale, so a {0} inside the name
            // becomes the locale. For example, a name "game_{0}" with locale "de" gives
            // "locale/game_de".
            var localesBundle = isDevelopmentLoca ? AssetBundleConstants.GameLocalesBundleName + AssetBundleConstants.LocalisationDevBundleModifier : AssetBundleConstants.GameLocalesBundleName;
            var bundleFmt = string.Format("locale/{0}", localesBundle);
            var bundlePath = string.Format(bundleFmt, LocalisationService.CurrentBundleLocale);
            // In the development pass, the dev identifier becomes a leading path segment.
            if (isDevelopmentLoca) {
                bundlePath = PrependDevPath(bundlePath);
            }
            return bundlePath;
        }

        private string GetLocaleBundleAssetPath(string assetName, bool isDevelopmentLoca) {
            // Yields locales/<locale>/<asset>, prefixed with the dev identifier in the development
            // pass; callers then prepend BundleRoot.
            var path = Path.Combine("locales", LocalisationService.CurrentBundleLocale);
            path = Path.Combine(path, assetName);
            if (isDevelopmentLoca) {
                path = PrependDevPath(path);
            }
            return path;
        }

        private bool IsUsingDevelopmentLocalisation() {
            return AppEnvironment.GetCurrent() == AppEnvironment.CI && PlayerPrefsUtil.GetBool(PlayerPrefsConstants.LocalisationDev);
        }

        private string PrependDevPath(string path) {
            return Path.Combine(AssetBundleConstants.LocalisationDevIdentifier, path);
        }
    }
}
