/*
 * Builds a profile summary from game state and saves it through a ProfilePersistenceStore, running
 * each step as a coroutine whose exceptions go to an empty handler. The first Update loads the
 * stored profile for the authenticated user, keeps it, then updates and saves it. Later calls
 * update and save the cached object directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Services
{

	public class ProfileStateService
	{
		readonly ProfilePersistenceStore persistenceStore;

		/// <summary>
		/// Stays null until a load succeeds, so after a failed load the next Update tries to load
		/// again.
		/// </summary>
		private ProfileState profileState;

		[Inject]
		public SceneStateService SceneStateService { private get; set; }

		[Inject]
		public SceneConfigService SceneConfigService { private get; set; }

		[Inject]
		public LocalisationService LocalisationService { private get; set; }

		[Inject]
		public ClientConfigService ClientConfigService { private get; set; }

		public ProfileStateService()
		{
			persistenceStore = new ProfilePersistenceStore();
		}

		public void Update(GameState gameState)
		{
			if (profileState == null)
			{
				var userId = Authentication.GetUserContext().user_id;
				Coroutines.Coroutines.Start(
					Alsanor.Coroutines.Coroutines.Catch(
						Coroutines.Coroutines.ContinueWith(
							Coroutines.Coroutines.ContinueWith(
								persistenceStore.LoadProfileState(userId),
								state => profileState = state
							),
							() => UpdateAndSave(gameState)
						), exception => { }
					)
				);
			}
			else
			{
				Coroutines.Coroutines.Start(
					Alsanor.Coroutines.Coroutines.Catch(UpdateAndSave(gameState), exception => { })
				);
			}
		}

		/// <summary>
		/// This is not an iterator: the assignments run as soon as it is called, and only the
		/// returned save is deferred. In the else branch of Update, an exception from an assignment
		/// therefore leaves Update instead of reaching the Catch handler.
		/// </summary>
		private IEnumerator UpdateAndSave(GameState gameState)
		{
			profileState.UserCreated = gameState.MetaState.UserCreated;
			profileState.LastModified = gameState.MetaState.LastModified;
			profileState.Stars = SceneStateService.TotalStars;
			// The level is the number of scenes that the flower maximum unlocks.
			profileState.JuneLevel = SceneConfigService.GetUnlockedSceneNumber(gameState.UserState.FlowerState.MaxFlowers);
			profileState.Language = LocalisationService.CurrentLanguage.ToIsoCode();
			profileState.Version = ClientConfigService.LocalVersion.ToString();
			return persistenceStore.SaveProfileState(profileState);
		}
	}
}
