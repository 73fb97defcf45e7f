/*
 * Receives the browser ad SDK's replies as JSON strings and passes the parsed responses to
 * completion objects owned by the caller, which awaits them. CreateServiceProxy must run first and
 * Init next, both before any callback arrives, because the callbacks complete the objects that
 * Init stores.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;
using NLog;

namespace Alsanor.Adv5.Services
{
	public class WebGLVideoAdsProxy : MonoBehaviour, IDisposable
	{
		private readonly Log Log = Log.Logger<WebGLVideoAdsProxy>();

		/// <summary>
		/// The object is found by this name, and WebGLVideoAdsService passes the same name to the
		/// JavaScript InitVideoAds call.
		/// </summary>
		public const string ProxyGameObjectName = "VideoAdsServiceProxy";

		private WaitForCompletion<WebGLVideoAdRequestResponse> waitForInit;
		private WaitForCompletion<WebGLVideoAdShowResponse> waitForDisplay;

		public static WebGLVideoAdsProxy CreateServiceProxy()
		{
			var gameObject = GameObject.Find(ProxyGameObjectName);
			// A later call reuses the object found by name, so only one proxy object exists.
			if (gameObject == null)
			{
				gameObject = new GameObject(ProxyGameObjectName);

				gameObject.AddComponent<DontDestroyOnLoad>();

				return gameObject.AddComponent<WebGLVideoAdsProxy>();
			}

			return gameObject.GetComponent<WebGLVideoAdsProxy>();
		}

		public void Init(WaitForCompletion<WebGLVideoAdRequestResponse> waitForInit, WaitForCompletion<WebGLVideoAdShowResponse> waitForDisplay)
		{
			this.waitForInit = waitForInit;
			this.waitForDisplay = waitForDisplay;
		}

		/// <summary>
		/// These completion objects are shared, so resetting them also resets what the service that
		/// passed them in sees.
		/// </summary>
		public void Dispose()
		{
			waitForInit.Reset();
			waitForDisplay.Reset();
		}

		public void OnRequestCallback(string json)
		{
			var response = JSON.Deserialize<WebGLVideoAdRequestResponse>(json);
			Log.Debug("OnRequestCallback: {0}", response.IsAvailable);

			waitForInit.Complete(response);
		}

		public void OnShowCallback(string json)
		{
			var response = JSON.Deserialize<WebGLVideoAdShowResponse>(json);
			Log.Debug("OnShowCallback: {0}, {1}", response.IsSuccess, response.IsAvailable);

			waitForDisplay.Complete(response);
		}
	}
}
