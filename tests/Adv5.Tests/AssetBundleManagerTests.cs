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
        }

        [Fact]
        public void MissingBundleEndsInAssetBundleNotFoundException()
        {
            IAssetBundleManager manager = SetupManager();

            var error = Assert.Throws<AssetBundleNotFoundException>(() => Run(manager.LoadAssetBundle("locale/no-such-bundle")));
            Assert.Equal("locale/no-such-bundle", error.AssetBundle);
        }

        /// <summary>
        /// The manager as the game sets it up: the config from Resources, the manifest from the CDN.
        /// </summary>
        internal static IAssetBundleManager SetupManager()
        {
            EngineLoop.Reset();
            Caching.ClearCache();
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
