/*
 * Keeps a list of bundle records in a JSON manifest under the app's persistent data folder, so it
 * lasts across sessions. Get loads the manifest, or starts empty; AddBundle appends entries, and
 * Save writes the whole list back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Alsanor.Logging;

namespace Alsanor.Services.AssetBundleManager
{
	[Serializable]
	public class DeviceBundleCache
	{
		/// <summary>
		/// Set once, on first use of StoragePath, and shared by every instance.
		/// </summary>
		private static string _storagePath;

		[SerializeField] private List<BundleInfo> _bundleInfos;

		private static string StoragePath
		{
			get
			{
				if (_storagePath == null)
				{
					_storagePath = Application.persistentDataPath + "/bundleCache/manifest.json";
					// Makes the folder before any read or write.
					Directory.CreateDirectory(Application.persistentDataPath + "/bundleCache");
				}

				return _storagePath;
			}
		}

		public static DeviceBundleCache Get()
		{
			try
			{
				return File.Exists(StoragePath) ? JsonUtility.FromJson<DeviceBundleCache>(File.ReadAllText(StoragePath)) : new DeviceBundleCache();
			}
			catch (Exception e)
			{
				Log.Error("Could not read cached bundles manifest: " + e);
				// If the file is unreadable, an empty cache is returned, and the next Save
				// overwrites the bad file.
				return new DeviceBundleCache();
			}
		}

		public void Save()
		{
			try
			{
				File.WriteAllText(StoragePath, JsonUtility.ToJson(this));
			}
			catch (Exception e)
			{
				Log.Error("Could not write cached bundles manifest: " + e);
			}
		}

		public List<BundleInfo> BundleInfos
		{
			get
			{
				// Callers never get null, even after loading JSON with no list.
				if (_bundleInfos == null)
				{
					_bundleInfos = new List<BundleInfo>();
				}

				return _bundleInfos;
			}
		}

		public void AddBundle(string name, string hash, string variant = null, string[] dependencies = null)
		{
			BundleInfos.Add(new BundleInfo(name, hash, 0, 0, false, variant, dependencies));
		}
	}
}
