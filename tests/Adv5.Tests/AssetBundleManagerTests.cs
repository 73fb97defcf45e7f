using System;
using System.Collections.Generic;
using Alsanor.Adv5.Services;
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
            var service = SetupService();
            int downloads = Caching.DownloadCount;

            TextAsset first = Run(service.LoadAssetAsync<TextAsset>(FunnelLocales, FunnelDialogue));
            Assert.Contains("Welcome to the island!", first.text);
            Assert.Equal(downloads + 1, Caching.DownloadCount);

            // Unloaded, the bundle comes from the cache.
            service.Dispose();
            service = StartService();
            Assert.Equal(first.text, Run(service.LoadAssetAsync<TextAsset>(FunnelLocales, FunnelDialogue)).text);
            Assert.Equal(downloads + 1, Caching.DownloadCount);

            // The cache is the device's: a start on another device downloads the bundle again, a
            // second start on this one takes it from the cache.
            string device = Application.persistentDataPath;
            Game.NewPersistentDataPath();
            Run(StartService().LoadAssetAsync<TextAsset>(FunnelLocales, FunnelDialogue));
            Assert.Equal(downloads + 2, Caching.DownloadCount);
            Application.persistentDataPath = device;
            Assert.Equal(first.text, Run(StartService().LoadAssetAsync<TextAsset>(FunnelLocales, FunnelDialogue)).text);
            Assert.Equal(downloads + 2, Caching.DownloadCount);
        }

        [Fact]
        public void MissingBundleEndsInAssetBundleNotFoundException()
        {
            var service = SetupService();

            var error = Assert.Throws<AssetBundleNotFoundException>(() => Run(service.LoadAssetBundle("locale/no-such-bundle")));
            Assert.Equal("locale/no-such-bundle", error.AssetBundle);
        }

        /// <summary>
        /// The game's bundle service on a device whose bundle cache is empty.
        /// </summary>
        internal static AssetBundleService SetupService()
        {
            Caching.ClearCache();
            return StartService();
        }

        /// <summary>
        /// The game's bundle service as a new start of the program sets up its own bundles.
        /// </summary>
        private static AssetBundleService StartService()
        {
            EngineLoop.Reset();
            AssetBundleCache.Clear();
            var service = new AssetBundleService();
            Run(service.PreInit().ContinueWith(() => true));
            return service;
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
