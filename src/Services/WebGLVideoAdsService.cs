using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;
using Debug = UnityEngine.Debug;
using NLog;

namespace Alsanor.Adv5.Services
{
	public class WebGLVideoAdsService : IVideoAdsService
	{
		private readonly Log Log = Log.Logger<WebGLVideoAdsService>();

		private const int RequestTimeOutInSeconds = 15;

		private WebGLVideoAdsProxy proxy;

		private WaitForCompletion<WebGLVideoAdRequestResponse> waitForInit;
		private WaitForCompletion<WebGLVideoAdShowResponse> waitForDisplay;

		private bool isFirstRequest;
		private int requestTimer;
		private bool isAdAvailable;
		private bool isAdblockerEnabled;

		#region Tracking

		[Inject]
		public ITrackingService TrackingService { private get; set; }

		private Dictionary<string, object> trackingData = new Dictionary<string, object>();

		private void Track(VideoAdResult result)
		{
			Track(result.ToTrackingValue());
		}

		private void Track(string userAction)
		{
			var trackingData = new Dictionary<string, object>(this.trackingData);
			trackingData.Add(TrackingKeys.VideoAds.UserAction, userAction);

			TrackingService.Track(TrackingId.VideoAdsWebGL, trackingData);
		}

		#endregion

		#region JavaScript Dll

#if UNITY_WEBGL && !UNITY_EDITOR
		[System.Runtime.InteropServices.DllImport("__Internal")]
		private static extern void InitVideoAds(string adid, string gameObjectName);


		[System.Runtime.InteropServices.DllImport("__Internal")]
		private static extern void DisplayVideoAd();
#else
		private static void InitVideoAds(string adid, string gameObjectName)
		{
		}

		private static void DisplayVideoAd()
		{
		}
#endif

		#endregion

		public void Dispose()
		{
			proxy.SafeDispose();
			proxy.DestroyOwnerImmediate();
		}

		public bool IsSupported()
		{
			return true;
		}

		public void Init()
		{
			Log.Info("Init VideoAdsService");

			waitForInit = new WaitForCompletion<WebGLVideoAdRequestResponse>();
			waitForDisplay = new WaitForCompletion<WebGLVideoAdShowResponse>();

			proxy = WebGLVideoAdsProxy.CreateServiceProxy();
			proxy.Init(waitForInit, waitForDisplay);

			isFirstRequest = true;
		}

		public IEnumerator<VideoAdResult> Request(string adUnitId)
		{
			Log.Info("Request");

			if (isFirstRequest)
			{
				isFirstRequest = false;

				Log.Info("Init javascript SDK");
				InitVideoAds(adUnitId, WebGLVideoAdsProxy.ProxyGameObjectName);
				RequestTimeout().StartAndCatch();
			}

			if (!waitForInit.IsComplete)
			{
				Log.Info("Wait for Init");
				return waitForInit.Await()
					.ContinueWith(response =>
					{
						isAdAvailable = response.IsAvailable;
						isAdblockerEnabled = response.IsAdblockerEnabled;
						if (!IsAdAvailable(adUnitId))
						{
							Track(TrackingValues.VideoAds.NoInventory);
						}
					})
					.ContinueWith(() => AvailableResult(IsAdAvailable(adUnitId)));
			}

			if (!IsAdAvailable(adUnitId))
			{
				Track(TrackingValues.VideoAds.NoInventory);
			}
			return Coroutines.Coroutines.Yield(AvailableResult(IsAdAvailable(adUnitId)));
		}

		public IEnumerator<VideoAdResult> Show(string adUnitId)
		{
			Log.Info("Show");

			if (isAdblockerEnabled)
			{
				return Coroutines.Coroutines.Yield(VideoAdResult.AdblockerEnabled);
			}

			if (!IsAdAvailable(adUnitId))
			{
				Track(TrackingValues.VideoAds.NoInventory);
				return Coroutines.Coroutines.Yield(VideoAdResult.Failure);
			}

			waitForDisplay.Reset();
			Track(TrackingValues.VideoAds.Start);
			DisplayVideoAd();

			return waitForDisplay.Await()
				.ContinueWith(response =>
				{
					isAdAvailable = response.IsAvailable;
					if (!IsAdAvailable(adUnitId))
					{
						Track(TrackingValues.VideoAds.NoInventory);
					}

					Log.Info("Show complete, success: {0}, isAvailable: {1}", response.IsSuccess, isAdAvailable);
					if (response.IsSuccess)
					{
						Track(VideoAdResult.Success);
						return VideoAdResult.Success;
					}

					Track(VideoAdResult.Failure);
					return VideoAdResult.Failure;
				});
		}

		public void SetTrackingData(string adUnitId, Dictionary<string, object> data)
		{
			trackingData = data;
		}

		public bool IsAdAvailable(string adUnitId)
		{
			return isAdAvailable;
		}

		public int GetSecondsUntilRequestTimeout(string adUnitId)
		{
			return 0;
		}

		public void Cancel(string adUnitId)
		{
			Track(VideoAdResult.Cancelled);
		}

		public void SetTrackingData(Dictionary<string, object> data)
		{
		}

		private VideoAdResult AvailableResult(bool isAvailable)
		{
			Log.Info("AvailableResult: {0}, adblocker: {1}", isAvailable, isAdblockerEnabled);
			if (isAdblockerEnabled)
			{
				return VideoAdResult.AdblockerEnabled;
			}

			if (isAvailable)
			{
				return VideoAdResult.Success;
			}

			return VideoAdResult.Failure;
		}

		private IEnumerator RequestTimeout()
		{
			requestTimer = RequestTimeOutInSeconds;
			while (requestTimer >= 0)
			{
				requestTimer--;
				if (requestTimer <= 0)
				{
					Log.Info("VideoAd init timed out");
					waitForInit.Complete(new WebGLVideoAdRequestResponse {IsAvailable = false});
				}

				yield return AwaitConstants.WaitOneSecond;
			}
		}
	}
}
