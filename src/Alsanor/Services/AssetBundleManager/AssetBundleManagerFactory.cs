/*
 * Finds the asset bundle manager's JSON config, saves it, and builds the manager. Loading tries
 * the live config in Resources, then the template. Saving writes JSON to the project asset that
 * the live path loads. SetupManager waits for Unity's cache to be ready, then wires a download
 * service into a loader and both into the manager. BundleMode always reports CDN.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System;
using Alsanor.Coroutines;

namespace Alsanor.Services.AssetBundleManager
{
	public static class AssetBundleManagerFactory
	{
		public const string ConfigTemplatePath = "AssetBundleManager/Config.template.json";
		public const string ConfigAssetPath = "Assets/AssetBundleManager/Resources/AssetBundleManager/Config.json.txt";
		public const string ConfigPath = "AssetBundleManager/Config.json";
		public const string AssetBundlesOutputPath = "AssetBundles";
		public const string AssetBundleModeKey = "AssetBundleMode";

		public static BundleManagerConfig GetBundleManagerConfig()
		{
			// Resources.Load returns null for a missing asset, so the live config wins over the
			// template when both exist.
			TextAsset configAsset = 
                new[] { ConfigPath, ConfigTemplatePath }
			    .Select(Resources.Load<TextAsset>)
				.FirstOrDefault(resource => resource != null);
				
			if(configAsset == null) { 
				throw new Exception("Bundle Manager Config not found: " + AssetBundleManagerFactory.ConfigPath); 
			}

			return BundleManagerConfig.Parse(configAsset.text);
		}

		public static void SaveBundleManagerConfig(BundleManagerConfig config)
		{
			// The .json.txt file under a Resources folder is imported as a TextAsset, so it loads
			// at ConfigPath with the .txt extension dropped.
			File.WriteAllText(ConfigAssetPath, JsonConvert.SerializeObject(config));
		}

		public static IEnumerator<IAssetBundleManager> SetupManager(IAssetBundleResolver bundleResolver)
		{
			return WaitForCachingSystem().ContinueWith(() =>
			{
				DownloadService downloadService = new DownloadService(bundleResolver);
				AssetBundleLoader abLoader = new AssetBundleLoader(downloadService);
				return (IAssetBundleManager)new AssetBundleManager(bundleResolver, abLoader);
			});
		}

		private static IEnumerator WaitForCachingSystem()
		{
			// Yields one frame at a time until Caching.ready is true.
			while (!Caching.ready)
			{
				yield return null;
			}
		}


		public enum AssetBundleMode {
			CDN,
			LocalServer,
			SimulationMode,
		}


		public static AssetBundleMode BundleMode {
			get {
				return AssetBundleMode.CDN;
			}
		}

	}
}
