/*
 * Base for the persistence proxies, which stamp a game state just before saving it.
 * UpdateMetaState records a modification time and the tracking device id, and UpdatePlatforms adds
 * the running platform's name to the state's platform list. The mobile proxy calls both before
 * every save, and the remote store later compares these stamped times and device ids when it
 * resolves a write conflict.
 */
using strange.extensions.injector.api;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
	public class PersistenceStoreProxy
	{		
		[Inject]
		public IScheduler Scheduler { protected get; set; }
		[Inject]
		public TimeTravelStateService TimeTravelStateService { protected get; set; }
		[Inject]
		public IFacebookService FacebookService { protected get; set; }
		
		protected virtual void UpdateMetaState(GameState gameState)
		{
			// The time-travel delta is subtracted, so a delta of 3600 stamps the state one hour
			// before the scheduler's current time.
			gameState.MetaState.LastModified = Scheduler.UtcNow.AddSeconds(-TimeTravelStateService.GetDeltaTime());
			gameState.MetaState.AlsanorDeviceId = Tracking.Tracking.Id;
		}
		
		protected void UpdatePlatforms(GameState gameState)
		{
			var currentPlatform = CurrentPlatform();
			// Each platform name is stored once, and platforms outside the four mapped ones return
			// an empty name, which adds nothing.
			if (!string.IsNullOrEmpty(currentPlatform) && !gameState.MetaState.Platforms.Contains(currentPlatform))
			{
				gameState.MetaState.Platforms.Add(currentPlatform);
			}
		}
		
		private string CurrentPlatform()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				return "google_play";
			} 
			else if (Application.platform == RuntimePlatform.WebGLPlayer)
			{
				return "fb_canvas";
			}
			else if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				return "fb_gamesroom";
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return "ios";
			}
			else
			{
				return string.Empty;
			}
		}

	}
}
