/*
 * Gives the rest of the game get and set access to one SettingsState passed to Init, forwarding
 * each call unchanged.
 */
using System;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
	
	public class SettingsStateService : IDisposable
	{

		/// <summary>
		/// Null until Init; every member except GetUserLanguageIsoCode dereferences it, so calls
		/// before Init throw NullReferenceException.
		/// </summary>
		SettingsState settingsState;

		public void Init(SettingsState settings)
		{
			this.settingsState = settings;
		}

		public float MusicVolume 
		{
			get { return settingsState.MusicVolume; }
			// Volume goes to PlayerPrefs through SettingsState, not into the JSON-backed settings.
			set { settingsState.MusicVolume = value; }
		}


	    public float SfxVolume 
	    {
			get { return settingsState.SfxVolume; }
			set { settingsState.SfxVolume = value; }
	    }


		public bool GetEnergyRefillNotificationEnabled()
		{
			return settingsState.EnergyRefillNotificationEnabled;
		}

		public void SetEnergyRefillNotificationEnabled(bool status)
		{
			// Setters pass through SettingsState's property setters, so each is subject to its
			// Assert.InWriteMode call.
			settingsState.EnergyRefillNotificationEnabled = status;
		}
		public bool GetUpgradeFinishedNotificationEnabled()
		{
			return settingsState.UpgradeFinishedNotificationEnabled;
		}

		public void SetUpgradeFinishedNotificationEnabled(bool status)
		{
			settingsState.UpgradeFinishedNotificationEnabled = status;
		}

		public bool GetCoinsReadyNotificationEnabled()
		{
			return settingsState.CoinsReadyNotificationEnabled;
		}

		public void SetCoinsReadyNotificationEnabled(bool status)
		{
			settingsState.CoinsReadyNotificationEnabled = status;
		}

		public bool GetRetentionNotificationEnabled()
		{
			return settingsState.RetentionNotificationEnabled;
		}

		public void SetRetentionNotificationEnabled(bool status)
		{
			settingsState.RetentionNotificationEnabled = status;
		}

		public void SetUserLanguageIsoCode(string isocode)
		{
			settingsState.UserLanguageIsoCode = isocode; 
		}

		public string GetUserLanguageIsoCode()
		{
			// Returns an empty string before Init instead of throwing.
			return settingsState == null ? string.Empty : settingsState.UserLanguageIsoCode; 
		}

		/// <summary>
		/// Nothing to release; the service holds no timers or subscriptions.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
