using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Loads the game's asset bundles from two sources: the bundles that come with the app, set
    /// up by PreInit from the asset bundle manager's config, and the bundles of the CDN, set up by
    /// Init or InitForFunnel from the CDN config. A bundle comes from the first source that lists
    /// it: during the tutorial the app's own bundles go first, so a new player waits for no
    /// download; afterwards the CDN goes first, as it holds the newest versions.
    /// </summary>
    public class AssetBundleService : IDisposable
    {
        private readonly NLog.Log Log = NLog.Log.Logger<AssetBundleService>();

        [Inject]
        public CDNConfigService CDNConfigService { private get; set; }

        [Inject]
        public ClientConfigService ClientConfigService { private get; set; }

        private IAssetBundleManager bundledManager;
        private IAssetBundleManager remoteManager;
        private bool preferBundled;

        /// <summary>
        /// Sets up the app's own bundles; needs no config from the server, so it runs before the
        /// login.
        /// </summary>
        public IEnumerator PreInit()
        {
            var config = AssetBundleManagerFactory.GetBundleManagerConfig();
            var cdnUrl = WithTrailingSlash(config.CdnUrl);
            var manifestUrls = new[] { cdnUrl + Platform.GetPlatformName() + "/" + config.ManifestName };
            return SetupManager(manifestUrls, WithTrailingSlash(config.OriginUrl), cdnUrl, config.Variants)
                .ContinueWith(manager =>
                {
                    bundledManager.SafeDispose();
                    bundledManager = manager;
                });
        }

        public IEnumerator Init()
        {
            return InitRemote(false);
        }

        public IEnumerator InitForFunnel()
        {
            return InitRemote(true);
        }

        /// <summary>
        /// Fails inside the returned coroutine when no source lists the bundle.
        /// </summary>
        public IEnumerator<AssetBundle> LoadAssetBundle(string assetBundleName, DownloadMonitor monitor = null)
        {
            var manager = GetManager(assetBundleName);
            if (manager == null)
            {
                return Fail<AssetBundle>(new AssetBundleNotFoundException(assetBundleName));
            }

            return manager.LoadAssetBundle(assetBundleName, ReportTo(monitor, assetBundleName))
                .ContinueWith(bundle =>
                {
                    // A bundle already loaded or cached reports no progress, so it is reported
                    // done here.
                    if (monitor != null)
                    {
                        monitor.ReportProgress(assetBundleName, 1f);
                    }
                    return bundle;
                });
        }

        /// <summary>
        /// Loads the bundle and hands it to onLoaded only when a source lists it; otherwise ends
        /// at once without calling onLoaded.
        /// </summary>
        public IEnumerator LoadAssetBundleIfAvailable(string assetBundleName, Action<AssetBundle> onLoaded, DownloadMonitor monitor = null)
        {
            if (GetManager(assetBundleName) == null)
            {
                Log.Info("asset bundle not available: {0}", assetBundleName);
                return Coroutines.Coroutines.Empty();
            }

            return LoadAssetBundle(assetBundleName, monitor).OnComplete(onLoaded);
        }

        public IEnumerator<T> LoadAssetAsync<T>(string assetBundleName, string assetName, DownloadMonitor monitor = null) where T : UnityEngine.Object
        {
            return LoadAssetBundle(assetBundleName, monitor)
                .ContinueWith(bundle => AssetBundleLoader.LoadAssetAsync<T>(bundle, assetName));
        }

        /// <summary>
        /// Like LoadAssetBundleIfAvailable, for one asset of the bundle.
        /// </summary>
        public IEnumerator LoadAssetAsyncIfAvailable<T>(string assetBundleName, string assetName, Action<T> onLoaded, DownloadMonitor monitor = null) where T : UnityEngine.Object
        {
            if (GetManager(assetBundleName) == null)
            {
                Log.Info("asset bundle not available: {0}", assetBundleName);
                return Coroutines.Coroutines.Empty();
            }

            return LoadAssetAsync<T>(assetBundleName, assetName, monitor).OnComplete(onLoaded);
        }

        /// <summary>
        /// Gives the parsed JSON of a text asset, e.g. a locale file.
        /// </summary>
        public IEnumerator<JSONNode> LoadLocalisation(string assetBundleName, string assetName, DownloadMonitor monitor = null)
        {
            return LoadAssetAsync<TextAsset>(assetBundleName, assetName, monitor)
                .ContinueWith(textAsset => JSON.Deserialize(textAsset.text));
        }

        public AccumulatedDownloadMonitor CreateDownloadMonitor(string assetBundleName)
        {
            return new AccumulatedDownloadMonitor(new[] { assetBundleName });
        }

        public AccumulatedDownloadMonitor CreateDownloadMonitor(IEnumerable<string> assetBundleNames)
        {
            return new AccumulatedDownloadMonitor(assetBundleNames);
        }

        /// <summary>
        /// Stops the loads in flight and unloads every bundle; PreInit and Init have to run again
        /// before the next load.
        /// </summary>
        public void Dispose()
        {
            remoteManager.SafeDispose();
            bundledManager.SafeDispose();
            remoteManager = null;
            bundledManager = null;
        }

        /// <summary>
        /// The manifest of the player's asset resolution ("hd" or "sd") is read from the CDN
        /// config's version, from its host or else its fallback host.
        /// </summary>
        private IEnumerator InitRemote(bool preferBundledBundles)
        {
            preferBundled = preferBundledBundles;
            var variant = ClientConfigService.AssetResolution;
            var baseUrls = CDNConfigService.BaseUrls(string.Empty);
            return SetupManager(CDNConfigService.ManifestUrls(variant), baseUrls[baseUrls.Length - 1], baseUrls[0], new[] { variant })
                .ContinueWith(manager =>
                {
                    remoteManager.SafeDispose();
                    remoteManager = manager;
                });
        }

        private IEnumerator<IAssetBundleManager> SetupManager(string[] manifestUrls, string originUrl, string cdnUrl, IEnumerable<string> variants)
        {
            return DownloadManifest(manifestUrls, 0)
                .ContinueWith(manifestJson =>
                {
                    var manifest = BundleManifest.Parse(manifestJson);
                    var resolver = new GlobalManifestAssetBundleResolver(originUrl, cdnUrl, manifest, variants);
                    return AssetBundleManagerFactory.SetupManager(resolver);
                });
        }

        private IEnumerator<string> DownloadManifest(string[] urls, int index)
        {
            Log.Debug("download bundle manifest {0}", urls[index]);
            return DownloadHelper.DownloadText(urls[index])
                .Catch(exception =>
                {
                    Log.Warn("downloading bundle manifest {0} failed: {1}", urls[index], exception.Message);
                    return index + 1 < urls.Length ? DownloadManifest(urls, index + 1) : Fail<string>(exception);
                });
        }

        private IAssetBundleManager GetManager(string assetBundleName)
        {
            var managers = preferBundled
                ? new[] { bundledManager, remoteManager }
                : new[] { remoteManager, bundledManager };
            foreach (var manager in managers)
            {
                if (manager != null && manager.HasAssetBundle(assetBundleName))
                {
                    return manager;
                }
            }
            return null;
        }

        private static Action<float> ReportTo(DownloadMonitor monitor, string assetBundleName)
        {
            if (monitor == null)
            {
                return null;
            }
            return progress => monitor.ReportProgress(assetBundleName, progress);
        }

        private static string WithTrailingSlash(string url)
        {
            return url.EndsWith("/") ? url : url + "/";
        }

        /// <summary>
        /// A coroutine that fails when it runs, so the callers' Catch handles the failure.
        /// </summary>
        private static IEnumerator<T> Fail<T>(Exception exception)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
            yield break;
        }
    }
}
