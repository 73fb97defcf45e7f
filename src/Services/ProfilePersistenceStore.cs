using System.Collections.Generic;
using UnityEngine;
using Alsanor.Coroutines;
using Alsanor.Services.Core.Data;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// Keeps the player's profile summary in its own SBS bucket, apart from the game state, where
	/// the server can read it without loading the whole state.
	/// </summary>
	public class ProfilePersistenceStore
	{
		private const string ProfileBucket = "profile";
		private const int FormatVersion = 1;
		private const int Timeout = 10;

		/// <summary>
		/// A user without a stored profile gets an empty one.
		/// </summary>
		public IEnumerator<ProfileState> LoadProfileState(string userId)
		{
			return KeyValueStore.ReadFromBucket(ProfileBucket, userId, Timeout)
				.ContinueWith(result => result.IsEmpty()
					? new ProfileState()
					: JsonUtility.FromJson<ProfileState>(result.Data.Data));
		}

		/// <summary>
		/// The profile only mirrors the game state, so the one being written always wins over the
		/// stored one.
		/// </summary>
		public IEnumerator<bool> SaveProfileState(ProfileState profileState)
		{
			return KeyValueStore.WriteJsonToBucket(ProfileBucket, JsonUtility.ToJson(profileState), FormatVersion, KeepMine)
				.ContinueWith(result => result.Success);
		}

		private static ISbsData KeepMine(ISbsData myData, ISbsData serverData)
		{
			return myData;
		}
	}
}
