using System;
using System.Collections.Generic;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;
using UnityEngine;
using Xunit;

namespace Adv5.Tests
{
    public class AssetBundleManagerTests
    {
        private const string FunnelLocales = "locale/jj-funnel-locale";
        private const string FunnelDialogue = "assets/bundles/locales/en/jj-funnel/jj-funnel-001.json";

        [Fact]
        public void BundleIsDownloadedFromTheCdnOnceThenComesFromTheCache()
        {
            IAssetBundleManager manager = SetupManager();
            int downloads = Caching.DownloadCount;

            TextAsset first = Run(manager.LoadAssetAsync<TextAsset>(FunnelLocales, FunnelDialogue));
            Assert.Contains("Welcome to the island!", first.text);
            Assert.Equal(downloads + 1, Caching.DownloadCount);

            manager.UnloadAssetBundle(FunnelLocales, true);
            Assert.False(manager.IsAssetBundleLoaded(FunnelLocales));
            Assert.True(manager.IsAssetBundleCached(FunnelLocales));
            TextAsset second = Run(manager.LoadAssetAsync<TextAsset>(FunnelLocales, FunnelDialogue));
            Assert.Equal(first.text, second.text);
            Assert.Equal(downloads + 1, Caching.DownloadCount);

            // The cache is the device's: a start on another device downloads the bundle again, a
            // second start on this one takes it from the cache.
            string device = Application.persistentDataPath;
            Game.NewPersistentDataPath();
            Assert.False(StartManager().IsAssetBundleCached(FunnelLocales));
            Application.persistentDataPath = device;
            manager = StartManager();
            Assert.True(manager.IsAssetBundleCached(FunnelLocales));
            Assert.Equal(first.text, Run(manager.LoadAssetAsync<TextAsset>(FunnelLocales, FunnelDialogue)).text);
            Assert.Equal(downloads + 1, Caching.DownloadCount);
        }

        [Fact]
        public void MissingBundleEndsInAssetBundleNotFoundException()
        {
            IAssetBundleManager manager = SetupManager();

            var error = Assert.Throws<AssetBundleNotFoundException>(() => Run(manager.LoadAssetBundle("locale/no-such-bundle")));
            Assert.Equal("locale/no-such-bundle", error.AssetBundle);
        }

        /// <summary>
        /// The manager as the game sets it up, on a device whose bundle cache is empty: the config
        /// from Resources, the manifest from the CDN.
        /// </summary>
        internal static IAssetBundleManager SetupManager()
        {
            Caching.ClearCache();
            return StartManager();
        }

        /// <summary>
        /// The manager set up again, as a new start of the program on the device sets it up.
        /// </summary>
        private static IAssetBundleManager StartManager()
        {
            EngineLoop.Reset();
            AssetBundleCache.Clear();
            BundleManagerConfig config = AssetBundleManagerFactory.GetBundleManagerConfig();
            string manifestUrl = config.CdnUrl + Platform.GetPlatformName() + "/" + config.ManifestName;
            return Run(DownloadHelper.DownloadText(manifestUrl).ContinueWith(manifest =>
                AssetBundleManagerFactory.SetupManager(new GlobalManifestAssetBundleResolver(
                    config.OriginUrl, config.CdnUrl, BundleManifest.Parse(manifest), config.Variants))));
        }

        /// <summary>
        /// Runs the operation on the engine loop; ends with its result or throws its exception.
        /// </summary>
        internal static T Run<T>(IEnumerator<T> operation)
        {
            Exception error = null;
            Future<T> future = operation.Catch(exception => { error = exception; }).Start();
            Assert.True(EngineLoop.RunUntil(() => future.IsCompleted, 10f));
            if (error != null)
            {
                throw error;
            }

            return future.Result;
        }
    }
}
