/*
 * Stores user settings. Four notification toggles and a language code go to JSON under short keys,
 * each setter calling Assert.InWriteMode first. Music and effects volume bypass JSON and read and
 * write PlayerPrefs directly.
 */
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using UnityEngine;

namespace Alsanor.Adv5.Services
{
	public class SettingsState 
	{
		/// <summary>
		/// Each DefaultValue attribute repeats its field's initializer, so notifications default to
		/// enabled.
		/// </summary>
		[JsonProperty("notif_0")]
		[System.ComponentModel.DefaultValue(true)]
		bool energyRefillNotificationEnabled = true;

		[JsonProperty("notif_1")]
		[System.ComponentModel.DefaultValue(true)]
		bool upgradeFinishedNotificationEnabled = true;

		[JsonProperty("notif_2")]
		[System.ComponentModel.DefaultValue(true)]
		bool coinsReadyNotificationEnabled = true;

		[JsonProperty("notif_3")]
		[System.ComponentModel.DefaultValue(true)]
		bool retentionNotificationEnabled = true;
			
		/// <summary>
		/// Defaults to an empty string, which SettingsStateService also returns before Init.
		/// </summary>
		[JsonProperty("lang")]
		[System.ComponentModel.DefaultValue("")]
		string language = string.Empty;

		[JsonIgnore]
		public float MusicVolume
		{
			// Falls back to full volume, 1, when the key has never been set.
			get { return PlayerPrefs.GetFloat (PlayerPrefsConstants.MusicVolume, 1f); }
			// Writes straight to PlayerPrefs with no Assert.InWriteMode check, unlike the
			// JSON-backed setters.
			set { PlayerPrefs.SetFloat (PlayerPrefsConstants.MusicVolume, value); }
		}

		[JsonIgnore]
		public float SfxVolume
		{
			get { return PlayerPrefs.GetFloat (PlayerPrefsConstants.SfxVolume, 1f); }
			set { PlayerPrefs.SetFloat (PlayerPrefsConstants.SfxVolume, value); }
		}

		[JsonIgnore]
		public bool EnergyRefillNotificationEnabled 
		{
			get { return energyRefillNotificationEnabled; }
			set
			{
				Assert.InWriteMode ();
				energyRefillNotificationEnabled = value;
			}
		}

		[JsonIgnore]
		public bool UpgradeFinishedNotificationEnabled 
		{
			get { return upgradeFinishedNotificationEnabled; }
			set
			{
				Assert.InWriteMode ();
				upgradeFinishedNotificationEnabled = value;
			}
		}

		[JsonIgnore]
		public bool CoinsReadyNotificationEnabled 
		{
			get { return coinsReadyNotificationEnabled; }
			set
			{
				Assert.InWriteMode ();
				coinsReadyNotificationEnabled = value;
			}
		}

		[JsonIgnore]
		public bool RetentionNotificationEnabled 
		{
			get { return retentionNotificationEnabled; }
			set
			{
				Assert.InWriteMode ();
				retentionNotificationEnabled = value;
			}
		}

		[JsonIgnore]
		public string UserLanguageIsoCode 
		{
			get { return language; }
			set
			{
				Assert.InWriteMode ();
				language = value;
			}
		}

	}
}
