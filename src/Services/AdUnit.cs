/*
 * Wraps one MoPub rewarded-video ad unit. RequestAndAwait asks MoPub for an ad and polls once per
 * wait until one is loaded or 35 ticks pass. ShowAndAwait shows the ad and waits until
 * CompleteShowing delivers a result or 30 ticks pass. Init must set the id before either is used.
 * Each step is sent to the injected tracking service with the stored tracking data plus a user
 * action.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using NLog;
using Debug = UnityEngine.Debug;

namespace Alsanor.Adv5.Services
{
	public class AdUnit
	{
		private readonly Log Log = Log.Logger<AdUnit>();

		private string id;
		private WaitForCompletion<VideoAdResult> waitForVideoAdComplete;
		private Future<object> requestingVideoAdFuture;

		private readonly float requestTimeOutInSeconds = 35;
		private readonly float showTimeOutInSeconds = 30;
		private float requestTimer;
		private float showTimer;

		public string Id
		{
			get { return id; }
		}

		public bool IsRequesting
		{
			get { return requestingVideoAdFuture != null; }
		}

		public bool IsShowing
		{
			get { return waitForVideoAdComplete != null; }
		}

		/// <summary>
		/// Counts down from the request limit while a request runs, and from the show limit
		/// otherwise; for example, requestTimer 10 gives 35 - 10 = 25.
		/// </summary>
		public int SecondsUntilTimeout
		{
			get
			{
				if (IsRequesting)
				{
					return (int) requestTimeOutInSeconds - (int) requestTimer;
				}

				return (int) showTimeOutInSeconds - (int) showTimer;
			}
		}

		public void Init(string id)
		{
			this.id = id;
		}

		public IEnumerator RequestAndAwait()
		{
			// A second call while a request is pending reuses the running future, so every caller
			// awaits the same MoPub request and only one Request event is tracked.
			if (!IsRequesting)
			{
				Track(TrackingValues.VideoAds.Request);
				requestingVideoAdFuture = CoroutinesExtension.StartAndCatch(RequestOrTimeout());
			}

			// Clearing the future once it finishes lets the next call start a fresh request.
			return requestingVideoAdFuture.Await().ContinueWith<Future<object>>(() =>
			{
				requestingVideoAdFuture = null;
				return (Future<object>) null;
			});
		}

		public void AbortRequest(bool noInventory)
		{
			if (requestingVideoAdFuture != null)
			{
				if (noInventory)
				{
					Track(TrackingValues.VideoAds.NoInventory);
				}

				requestingVideoAdFuture.Cancel();
				requestingVideoAdFuture = null;
			}
		}

		/// <summary>
		/// The result is read only after ShowOrTimeout ends: a result passed to CompleteShowing
		/// within the limit is returned, and NoAdAvailable otherwise.
		/// </summary>
		public IEnumerator<VideoAdResult> ShowAndAwait()
		{
			waitForVideoAdComplete = new WaitForCompletion<VideoAdResult>();

			return Coroutines.Coroutines.Empty()
			                 .ContinueWith(() =>
			                 {
				                 Track(TrackingValues.VideoAds.Start);
			                 })
			                 .ContinueWith(() => ShowOrTimeout())
			                 .ContinueWith(() => waitForVideoAdComplete.IsComplete ? waitForVideoAdComplete.Result :
				                 VideoAdResult.NoAdAvailable);
		}

		public void CompleteShowing(VideoAdResult result)
		{
			// A result that arrives before any show has started is dropped without tracking.
			if (waitForVideoAdComplete != null)
			{
				Track(result);
				waitForVideoAdComplete.Complete(result);
			}
		}

		public bool HasRewardedVideo()
		{
			return MoPub.hasRewardedVideo(id);
		}

		public VideoAdResult GetResult()
		{
			return HasRewardedVideo() ? VideoAdResult.Success : VideoAdResult.NoAdAvailable;
		}

		private IEnumerator RequestOrTimeout()
		{
			Log.Debug("requesting ads for id " + id);
			MoPub.requestRewardedVideo(id, null, null);

			requestTimer = 0;
			// The timer counts waits rather than measured time, and the loop stops as soon as
			// MoPub reports a loaded video.
			while (!HasRewardedVideo() && requestTimer < requestTimeOutInSeconds)
			{
				requestTimer++;
				yield return AwaitConstants.WaitOneSecond;
			}
		}

		private IEnumerator ShowOrTimeout()
		{
			Log.Debug("showing ads for id " + id);
			MoPub.showRewardedVideo(id);

			showTimer = 0;
			while (!waitForVideoAdComplete.IsComplete && showTimer < showTimeOutInSeconds)
			{
				showTimer++;
				yield return AwaitConstants.WaitOneSecond;
			}

			if (!waitForVideoAdComplete.IsComplete)
			{
				Log.Warn("video ad show timed out");
			}
		}

		#region Tracking

		[Inject]
		public ITrackingService TrackingService { private get; set; }

		private Dictionary<string, object> trackingData = new Dictionary<string, object>();

		public void SetTrackingData(Dictionary<string, object> data)
		{
			trackingData = data;
		}

		public void TrackCancel()
		{
			Track(VideoAdResult.Cancelled);
		}

		private void Track(VideoAdResult result)
		{
			Track(result.ToTrackingValue());
		}

		private void Track(string userAction)
		{
			// Copies the stored data so the added user action does not carry over into later
			// events; if the caller's data already holds the UserAction key, Add throws.
			var trackingData = new Dictionary<string, object>(this.trackingData);
			trackingData.Add(TrackingKeys.VideoAds.UserAction, userAction);

			TrackingService.Track(TrackingId.VideoAds, trackingData);
		}

		#endregion
	}
}
