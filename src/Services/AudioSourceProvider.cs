/*
 * Keeps Unity AudioSources as child GameObjects under one root object: one list for music, one for
 * SFX, and a single video source. A source counts as free when isPlaying is false, which includes
 * inactive, finished, stopped and paused sources. An SFX request adds a source when all SFX
 * sources are busy. A music request returns null instead, and the video request returns the one
 * source whatever its state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class AudioSourceProvider : IDisposable
    {
        /// <summary>
        /// Its ToString gives the created GameObjects their names: Music, SFX and Video.
        /// </summary>
        enum AudioType
        {
            Music, 
            SFX,
            Video
        };

		/// <summary>
		/// Null until InitVideo runs. A second InitVideo replaces this reference, and the earlier
		/// object stays under parent.
		/// </summary>
		private AudioSource videoSource;
        private GameObject parent;
		private readonly List<AudioSource> sfxSources = new List<AudioSource>();
        private readonly List<AudioSource> musicSources = new List<AudioSource>();

        public AudioSourceProvider()
        {
			// The root that every source is parented to. Destroying it in Dispose also removes the
			// video source, which is in neither list.
			parent = new GameObject("AudioService");
			parent.AddComponent<DontDestroyOnLoad>();
        }

        public void Dispose()
        {
			foreach (var sfxSource in sfxSources)
			{
				sfxSource.DestroyOwner();
			}
			foreach (var musicSource in musicSources)
			{
				musicSource.DestroyOwner();
			}
			UnityEngine.Object.Destroy(parent);
        }

        public void InitMusic(int count)
        {
            for (int i = 0; i < count; i++)
            {
                CreateAndAddAudioSource(AudioType.Music);
            }
        }

        public void InitSFX(int count)
		{
            for (int i = 0; i < count; i++)
            {
                CreateAndAddAudioSource(AudioType.SFX);
            }
        }

		public void InitVideo()
		{
            CreateAndAddAudioSource(AudioType.Video);
        }

        public AudioSource GetAudioSourceSFX()
        {
            return GetOrCreateAudioSource(AudioType.SFX);
        }

        public AudioSource GetAudioSourceMusic()
        {
            return GetAudioSourceIfAvailable(AudioType.Music);
        }

        public AudioSource GetAudioSourceVideo()
        {
            return GetAudioSourceIfAvailable(AudioType.Video);
        }


		/// <summary>
		/// A new source is inactive and has playOnAwake off, so it makes no sound until a caller
		/// activates it and calls Play.
		/// </summary>
		private AudioSource CreateAudioSource(string name)
		{
			var gameObj = new GameObject(name);
			var source = gameObj.AddComponent<AudioSource>();
			source.playOnAwake = false;
			source.gameObject.SetActive(false);
			
			gameObj.transform.SetParent(parent.transform);
			return source;
		}

		private AudioSource GetOrCreateAudioSource(AudioType type)
        {
            var available = GetAudioSourceIfAvailable(type);
            if (available == null)
            {
                available = CreateAndAddAudioSource(type);
            }
            return available;
        }

        /// <summary>
        /// FirstOrDefault returns the first free source in creation order, or null when every
        /// source is playing or the list is empty.
        /// </summary>
        private AudioSource GetAudioSourceIfAvailable(AudioType type)
        {
            switch (type)
            {
                case AudioType.SFX:
                    return sfxSources.FirstOrDefault(a => !a.isPlaying);
                case AudioType.Music:
                    return musicSources.FirstOrDefault(a => !a.isPlaying);
                // Reached for Video, which gets no playing check.
                default:
                    return videoSource;
            }
        }

		private AudioSource CreateAndAddAudioSource(AudioType type)
		{
			var source = CreateAudioSource(type.ToString());
			switch (type)
			{
				case (AudioType.SFX):
					sfxSources.Add(source);
					break;
                case (AudioType.Music):
                    musicSources.Add(source);
                    break;
				default:
					videoSource = source;
					break;
			}
			return source;
		}
	}
}
