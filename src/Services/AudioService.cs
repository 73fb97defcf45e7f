/*
 * Plays background music and sound effects on Unity AudioSources borrowed from an
 * AudioSourceProvider pool, and keeps volume levels in the injected SettingsStateService. Init
 * must run first because it creates the provider and its sources, and every other method depends
 * on it. Starting music while a track is playing cross-fades the two tracks, and the fade stops
 * the old source at zero volume so the pool can reuse it. currentMusic is the shared state that
 * pause, stop, unpause and volume changes act on.
 */
using System.Collections;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{

	public class AudioService : System.IDisposable
	{


		/// <summary>
		/// Null until Init runs.
		/// </summary>
		private AudioSourceProvider audioSourceProvider;
		/// <summary>
		/// The last source handed a music clip, which may since have stopped or paused; null before
		/// the first PlayMusic.
		/// </summary>
		private AudioSource currentMusic;

		private const int MusicSourcesInitialCount = 3;
		private const int SfxSourcesInitialCount = 5;

		[Inject]
		public AudioRegistry AudioRegistry { get; set; }

		[Inject]
		public SettingsStateService Settings { private get; set; }

		public float MusicVolume
		{
			get { return Settings.MusicVolume; }
			private set { Settings.MusicVolume = value; }
		}

		public float SFXVolume
		{
			get { return Settings.SfxVolume; }
			private set { Settings.SfxVolume = value; }
		}

		public AudioService()
		{
		}

		public void Init()
		{
			audioSourceProvider = new AudioSourceProvider();
			InitMusic();
			InitSFX();
			InitVideo();
		}

		/// <summary>
		/// Takes effect on the current track at once, but a fade still running on that track
		/// overwrites the volume on its next frame.
		/// </summary>
		public void SetMusicVolume(float value)
		{
			this.MusicVolume = value;
			if (currentMusic != null)
			{
				currentMusic.volume = value;
			}
		}

		/// <summary>
		/// Only later effects use this value, because the volume is copied onto each SFX source
		/// when it starts.
		/// </summary>
		public void SetSfxVolume(float value)
		{
			this.SFXVolume = value;
		}


		public void Dispose()
		{
			audioSourceProvider.SafeDispose();
		}

		public void PlayMusic(AudioClip music, bool isLooping = true)
		{
			PlayMusic(audioSourceProvider.GetAudioSourceMusic(), music, isLooping);
		}

		/// <summary>
		/// The enum member's name, from ToString, is the key looked up in AudioRegistry.
		/// </summary>
		public void PlaySFX(AudioId id)
		{
			PlaySFX(AudioRegistry.GetAudioClip(id.ToString()));
		}

		public void PlaySFX(AudioClip sfx)
		{
			SetupAudioSourceAndPlay(audioSourceProvider.GetAudioSourceSFX(), sfx, volume: SFXVolume);
		}

		public void StopMusic()
		{
			if (currentMusic != null)
				currentMusic.Stop();
		}

        public void PauseMusic()
        {
            if (currentMusic != null)
                currentMusic.Pause();
        }

        public void UnPauseMusic()
        {
            if (currentMusic != null)
            {
                currentMusic.UnPause();
                // Resumes from silence and brings the volume back up to MusicVolume over one
                // second.
                Coroutines.Coroutines.Start(FadeAudioSourceVolume(currentMusic, 0f, MusicVolume, 1.0f));
            }
        }

        public AudioSource GetAudioSourceForVideoPlayer()
		{
			// Sources are created inactive, so this one is activated here; it is returned even if
			// it is already playing.
			var audioSource = audioSourceProvider.GetAudioSourceVideo();
			audioSource.gameObject.SetActive (true);
			return audioSource;
		}

		private void InitMusic()
		{
			audioSourceProvider.InitMusic(MusicSourcesInitialCount);
		}

		private void InitSFX()
		{
			audioSourceProvider.InitSFX(SfxSourcesInitialCount);
		}

		private void InitVideo()
		{
			audioSourceProvider.InitVideo();
		}

		/// <summary>
		/// If a track is playing, the old source fades from MusicVolume to 0 over 4 s and is
		/// stopped, while the new one starts at 0 and rises over the same 4 s. A paused track
		/// reports isPlaying false, so it takes the else branch and stays paused.
		/// </summary>
		private void PlayMusic(AudioSource audioSource, AudioClip audioClip, bool loop = false, float pitch = 1.0f)
		{
			if (currentMusic != null && currentMusic.isPlaying)
			{
				Coroutines.Coroutines.Start(FadeAudioSourceVolume(currentMusic, MusicVolume, 0, 4.0f));
				SetupAudioSourceAndPlay(audioSource, audioClip, loop, pitch, 0f);
				Coroutines.Coroutines.Start(FadeAudioSourceVolume(audioSource, 0, MusicVolume, 4.0f));
			}
			else
			{
				SetupAudioSourceAndPlay(audioSource, audioClip, loop, pitch, MusicVolume);
			}

			// If the pool had no free music source, audioSource is null here and currentMusic
			// becomes null.
			currentMusic = audioSource;
		}

		/// <summary>
		/// A null source is skipped without error.
		/// </summary>
		private void SetupAudioSourceAndPlay(AudioSource audioSource, AudioClip audioClip, bool loop = false, float pitch = 1.0f, float volume = 1.0f)
		{
			if (audioSource != null)
			{
				audioSource.loop = loop;
				audioSource.volume = volume;
				audioSource.pitch = pitch;
				audioSource.clip = audioClip;
				audioSource.gameObject.SetActive(true);
				audioSource.Play();
			}
		}

		/// <summary>
		/// time is a 0–1 fraction that grows by deltaTime/duration each frame. With a duration of 4
		/// s at 60 fps it grows about 0.0042 a frame, so the fade takes about 240 frames. The last
		/// frame leaves the fraction below 1, so end is assigned exactly after the loop.
		/// </summary>
		private IEnumerator FadeAudioSourceVolume(AudioSource audioSource, float start, float end, float duration)
		{
			var time = 0f;
			while (time < 1.0f)
			{
				audioSource.volume = Mathf.Lerp(start, end, time);
				time += Time.deltaTime / duration;
				yield return null;
			}

			audioSource.volume = end;

			// Stopping sets isPlaying to false, which makes the provider treat the source as free
			// again.
			if (end <= 0)
			{
				audioSource.Stop();
			}
		}
	}
}
