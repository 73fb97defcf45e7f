using System;
using System.Collections;
using System.Collections.Generic;
using NLog;
using UnityEngine;

namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// Holds the sound effects by name. They come from the sound bundle, one asset per AudioId; until
	/// it is downloaded, and for a sound the bundle lacks, GetAudioClip gives null.
	/// </summary>
	public class AudioRegistry
	{
		private const string SfxBundleName = "sounds/sfx";
		private const string SfxAssetNameFormat = AssetBundleConstants.BundleRoot + "/sounds/sfx/{0}.wav";

		private readonly Log Log = NLog.Log.Logger<AudioRegistry>();
		private readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

		[Inject]
		public AssetBundleService AssetBundleService { private get; set; }

		public void Init()
		{
			clips.Clear();
		}

		/// <summary>
		/// Loads the sound bundle, if the CDN or the app has one, and registers its sounds.
		/// </summary>
		public IEnumerator DownloadSFX()
		{
			return AssetBundleService.LoadAssetBundleIfAvailable(SfxBundleName, RegisterClips);
		}

		public AudioClip GetAudioClip(string name)
		{
			AudioClip clip;
			return clips.TryGetValue(name, out clip) ? clip : null;
		}

		private void RegisterClips(AssetBundle bundle)
		{
			foreach (AudioId id in Enum.GetValues(typeof(AudioId)))
			{
				var assetName = string.Format(SfxAssetNameFormat, id);
				if (bundle.Contains(assetName))
				{
					clips[id.ToString()] = bundle.LoadAsset<AudioClip>(assetName);
				}
			}

			Log.Info("{0} sounds registered", clips.Count);
		}
	}
}
