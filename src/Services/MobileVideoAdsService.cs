/*
 * Wraps the MoPub rewarded-video plugin behind IVideoAdsService and keeps one AdUnit object per ad
 * unit id. Init builds the units and subscribes to MoPubManager's static events. Public calls look
 * a unit up by id and return coroutines that request an ad and then show it. Plugin events finish
 * or abort those pending operations: on the named unit when the event carries an id, otherwise on
 * every unit that is requesting or showing. Dispose unsubscribes from the static events, and is
 * needed because those events keep a reference to this instance.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using UnityEngine;
using Alsanor.Adv5.Core;
using NLog;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Coroutines;

    public class MobileVideoAdsService : IVideoAdsService
	{
		/// <summary>
		/// Static, so plugin loading and rewarded-video setup run once per process even if several
		/// services are created; a later instance's ids are not handed to the plugin.
		/// </summary>
		static bool isMoPubInitialised;
		/// <summary>
		/// Set by InitAdUnits and read through GetAdUnit, so Init must run before any public method
		/// other than IsSupported.
		/// </summary>
		List<AdUnit> adUnits;
		readonly Log Log = NLog.Log.Logger<MobileVideoAdsService>();

		public MobileVideoAdsService ()
		{
		}

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		public void Init ()
		{
			// Only these two ids get units; any other id given to a public method finds none.
			var initialAdUnits = new List<string> {
				VideoAdsConstants.LandmarkAdUnitId, 
				VideoAdsConstants.EnergyDiscountAdUnitId
			};

			// Listeners are attached first, then the units are built, then the plugin is loaded
			// with the same id list.
			AddListeners ();
			InitAdUnits (initialAdUnits);
			InitMoPub (initialAdUnits);
		}

		/// <summary>
		/// Only a Success result from Request leads to showing; any other result, such as Failure,
		/// is yielded straight through as the coroutine's result.
		/// </summary>
		public IEnumerator<VideoAdResult> Show(string adUnitId)
		{		
			return Request(adUnitId)
				.ContinueWith(result => 
				{
					return result != VideoAdResult.Success
						? Coroutines.Yield(result)
						: ShowAndAwait(adUnitId);
				});
		}

		public void SetTrackingData (string adUnitId, Dictionary<string, object> data)
		{
			GetAdUnit (adUnitId)
				.SetTrackingData (data);
		}

		public bool IsSupported ()
		{
			return true;
		}

		public int GetSecondsUntilRequestTimeout (string adUnitId)
		{
			return GetAdUnit (adUnitId).SecondsUntilTimeout;
		}

		/// <summary>
		/// If the unit already holds a loaded video, this yields Success at once without a new
		/// request; otherwise it waits for the unit's request to finish and yields the result the
		/// unit recorded.
		/// </summary>
		public IEnumerator<VideoAdResult> Request (string adUnitId)
		{
			var adUnit = GetAdUnit (adUnitId);

			return !adUnit.HasRewardedVideo ()
				? adUnit.RequestAndAwait ().ContinueWith (() => adUnit.GetResult ())
				: Coroutines.Yield (VideoAdResult.Success);
		}

		public bool IsAdAvailable (string adUnitId)
		{
			var adUnit = GetAdUnit (adUnitId);
			return adUnit.HasRewardedVideo ();
		}

		public void Dispose ()
		{
			RemoveListeners ();
		}

		public void Cancel (string adUnitId)
		{
			var adUnit = GetAdUnit (adUnitId);
			adUnit.TrackCancel ();
		}

		/// <summary>
		/// Distinct collapses duplicate ids into one unit; each unit is created by the injection
		/// factory, so its injected members are set before Init(id) runs.
		/// </summary>
		void InitAdUnits (List<string> adUnitIds)
		{
			adUnits = adUnitIds
				.Distinct ()
				.Select(id => 
				{	
					AdUnit adUnit = InjectionFactory.Create<AdUnit> ();
					adUnit.Init (id);
					return adUnit;
				})
				.ToList ();
		}

		void InitMoPub (List<string> adUnitIds)
		{
			if (isMoPubInitialised) {
				return;
			}
			isMoPubInitialised = true;
			MoPub.loadRewardedVideoPluginsForAdUnits (adUnitIds
				.Distinct ()
				.ToArray ());
			MoPub.initializeRewardedVideo ();
		}

		IEnumerator<VideoAdResult> ShowAndAwait (string adUnitId)
		{
			return GetAdUnit (adUnitId).ShowAndAwait ();
		}

		/// <summary>
		/// Returns null when no unit has the id; callers here use the result directly, so ids must
		/// be among those registered in Init.
		/// </summary>
		AdUnit GetAdUnit(string adUnitId)
		{
			return adUnits.FirstOrDefault(adUnit => adUnit.Id == adUnitId);
		}

		VideoAdResult CheckForCancelledVideo(MoPubManager.RewardedVideoData rewardedVideoData)
		{
			// A positive reward amount means the video was watched; anything else, that it was
			// cancelled.
			return rewardedVideoData.amount > 0.0f ? VideoAdResult.Success : VideoAdResult.Cancelled;
		}

		/// <summary>
		/// Any match of the three alternatives marks the failure as "no inventory", and that flag
		/// is passed to every request that gets aborted.
		/// </summary>
		bool CheckForNoInventory(string errorMessage)
		{
			Regex noInventoryErrorRegex = new Regex("(No ads found)|(-1100)|(MPRewardedVideoAdErrorNoAdsAvailable)");
			return noInventoryErrorRegex.IsMatch(errorMessage);
		}

		/// <summary>
		/// Used when a failure can't be tied to one unit, so every unit still requesting is aborted
		/// with the same flag.
		/// </summary>
		void AbortAllAdUnitsRequesting(bool noInventory)
		{
			adUnits
				.Where(adUnit => adUnit.IsRequesting)
				.ForEach(adUnit => adUnit.AbortRequest(noInventory));
		}

		/// <summary>
		/// Likewise, every unit currently showing is completed with Failure.
		/// </summary>
		void AbortAllAdUnitsShowing()
		{
			adUnits
				.Where(adUnit => adUnit.IsShowing)
				.ForEach(adUnit => adUnit.CompleteShowing(VideoAdResult.Failure));
		}

		/// <summary>
		/// Each handler added here has a matching removal in RemoveListeners; keep the two lists in
		/// step.
		/// </summary>
		void AddListeners ()
		{
			MoPubManager.onRewardedVideoFailedEvent += OnRewardedVideoFailedEvent;
			MoPubManager.onRewardedVideoExpiredEvent += OnRewardedVideoExpiredEvent;
			MoPubManager.onRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlayEvent;
			MoPubManager.onRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
			MoPubManager.onRewardedVideoLeavingApplicationEvent += OnRewardedVideoLeavingApplicationEvent;
			MoPubManager.onRewardedVideoClosedEvent += OnRewardedVideoClosedEvent;
			MoPubManager.onRewardedVideoClickedEvent += OnRewardedVideoClickedEvent;
			MoPubManager.onRewardedVideoShownEvent += OnRewardedVideoShownEvent;
		}

		void RemoveListeners ()
		{
			MoPubManager.onRewardedVideoFailedEvent -= OnRewardedVideoFailedEvent;
			MoPubManager.onRewardedVideoExpiredEvent -= OnRewardedVideoExpiredEvent;
			MoPubManager.onRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlayEvent;
			MoPubManager.onRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
			MoPubManager.onRewardedVideoLeavingApplicationEvent -= OnRewardedVideoLeavingApplicationEvent;
			MoPubManager.onRewardedVideoClosedEvent -= OnRewardedVideoClosedEvent;
			MoPubManager.onRewardedVideoClickedEvent -= OnRewardedVideoClickedEvent;
			MoPubManager.onRewardedVideoShownEvent -= OnRewardedVideoShownEvent;
		}

		/// <summary>
		/// The reward amount decides between Success and Cancelled, and that result ends the unit's
		/// pending show.
		/// </summary>
		void OnRewardedVideoReceivedRewardEvent (MoPubManager.RewardedVideoData rewardedVideoData)
		{
			var adUnit = GetAdUnit (rewardedVideoData.adUnitId);
            var result = CheckForCancelledVideo(rewardedVideoData);
            adUnit.CompleteShowing(result);

			Log.Info ("OnRewardedVideoReceivedRewardEvent: " + rewardedVideoData);
		}

		/// <summary>
		/// This event carries only a message and no unit id, so it applies to all units that are
		/// requesting.
		/// </summary>
		void OnRewardedVideoFailedEvent (string errorMsg)
		{
			AbortAllAdUnitsRequesting (CheckForNoInventory (errorMsg));

			Log.Warn ("OnRewardedVideoFailedEvent: " + errorMsg);
		}

		/// <summary>
		/// Expiry names a unit, so only that unit's request is aborted and any show it has in
		/// progress ends as Failure.
		/// </summary>
		void OnRewardedVideoExpiredEvent (string adUnitId)
		{
			var adUnit = GetAdUnit (adUnitId);

			adUnit.AbortRequest (false);
			adUnit.CompleteShowing (VideoAdResult.Failure);

			Log.Warn ("OnRewardedVideoExpiredEvent: " + adUnitId);
		}

		/// <summary>
		/// Like the request failure, this event has no unit id, so every unit that is showing
		/// fails.
		/// </summary>
		void OnRewardedVideoFailedToPlayEvent (string errorMsg)
		{
			AbortAllAdUnitsShowing ();

			Log.Warn ("OnRewardedVideoFailedToPlayEvent: " + errorMsg);
		}

		/// <summary>
		/// This handler and the three below only log.
		/// </summary>
		void OnRewardedVideoLeavingApplicationEvent (string obj)
		{
			Log.Info ("OnRewardedVideoLeavingApplicationEvent: " + obj);
		}

		void OnRewardedVideoClosedEvent (string obj)
		{
			Log.Info ("OnRewardedVideoClosedEvent: " + obj);
		}

		void OnRewardedVideoClickedEvent (string obj)
		{
			Log.Info ("OnRewardedVideoClickedEvent: " + obj);
		}

		void OnRewardedVideoShownEvent (string obj)
		{
			Log.Info ("OnRewardedVideoShownEvent: " + obj);
		}
	}
}
