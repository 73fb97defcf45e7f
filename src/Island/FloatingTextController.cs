/*
 * Shows rising text labels at world positions on the UI canvas and staggers them in time. Init
 * must run first to supply the view and both cameras. SpawnOrQueue spawns a batch at once when the
 * current time is past Delay seconds after the last scheduled label; otherwise it queues the batch
 * and schedules a flush for the next free moment. Within a batch, each label starts Delay seconds
 * after the previous one through a DOTween sequence, then rises and destroys itself. Colors, icon
 * strings and per-size offsets for resources are also read from the view here.
 */
using System;
using System.Collections.Generic;
using NLog;
using DG.Tweening;
using Alsanor.Adv5.Core;
using UnityEngine;
using UnityEngine.UI;
using ResourceType = Alsanor.Adv5.Core.ResourceType;

namespace Alsanor.Adv5.Island
{
	public class FloatingTextController
	{
		private readonly Log Log = Log.Logger<FloatingTextController> ();

		private class SpawnInfo
		{
			public Vector3 WorldPos;
			public List<string> Texts;
		}

		[Inject] public IScheduler Scheduler { get; set; }

		/// <summary>
		/// Seconds between labels; a batch of three labels appears at 0, 0.5 and 1.0 seconds.
		/// </summary>
		private const float Delay = 0.5f;

		private Transform container;
		private FloatingTextView view;
		private Queue<SpawnInfo> toBeSpawned = new Queue<SpawnInfo>();
		private Camera isoCamera;
		private Camera uiCamera;
		/// <summary>
		/// Time at which the most recently scheduled label appears; it is the default DateTime
		/// before any spawn, so the first call always spawns at once.
		/// </summary>
		private DateTime lastSpawnTime;

		public void Init(FloatingTextView view, Camera isoCamera, Camera uiCamera)
		{
			this.view = view;
			this.container = this.view.transform;
			this.isoCamera = isoCamera;
			this.uiCamera = uiCamera;
		}

		public void SpawnOrQueue(Vector3 worldPos, List<string> texts)
		{
			var nextAvailableSpawnTime = lastSpawnTime.AddSeconds (Delay);

			// Example: with the last label at t=10.0 s the next free time is 10.5 s; a call at
			// 10.3 s is queued, and a call at 10.6 s spawns.
			if (Scheduler.UtcNow > nextAvailableSpawnTime)
			{
				SpawnAt (worldPos, texts);
			}
			else
			{
				QueueSpawnUntil (worldPos, texts, nextAvailableSpawnTime);
			}
		}

		private void SpawnAt(Vector3 worldPos, List<string> texts)
		{
			for(int i = 0; i < texts.Count; i++) {
				SpawnAtWithDelay (worldPos, texts[i], i * Delay);
				// Ends at the time of the batch's last label; an empty list leaves lastSpawnTime
				// unchanged.
				lastSpawnTime = Scheduler.UtcNow + TimeSpan.FromSeconds((float)i * Delay);
			}
		}

		private void SpawnAtWithDelay(Vector3 worldPos, string amount, float delay)
		{
			DOTween.Sequence()
				.AppendInterval(delay)
				.AppendCallback(() => SpawnAndAnimate(worldPos, amount));
		}

		private void QueueSpawnUntil(Vector3 worldPos, List<string> texts, DateTime nextAvailableSpawnTime)
		{
			toBeSpawned.Enqueue (new SpawnInfo {
				WorldPos = worldPos,
				Texts = texts
			});

			// The delay is not negative, since this branch runs only when now is at or before the
			// free time. Each queued batch schedules its own flush, and the first flush to run
			// spawns all queued batches at the same moment.
			Scheduler.Schedule (GetType ().ToString (), OnFlushSpawnQueue, nextAvailableSpawnTime - Scheduler.UtcNow);
		}

		private void OnFlushSpawnQueue()
		{
			foreach (var info in toBeSpawned) {
				SpawnAt (info.WorldPos, info.Texts);
			}

			// Cleared after the loop because a Queue cannot be modified while it is being
			// enumerated.
			toBeSpawned.Clear ();
		}

		private void SpawnAndAnimate(Vector3 worldPos, string amount)
		{
			// spawn text
			var textItem = UnityEngine.Object.Instantiate (view.TextPrefab);
			textItem.gameObject.SetActive (true);
			textItem.Text.text = amount;
			// Parented without keeping world position, then placed; the follow component gets both
			// cameras and the world point.
			textItem.transform.SetParent (container, false);
			textItem.transform.position = worldPos;
			textItem.FollowWorldPosition.UICamera = uiCamera;
			textItem.FollowWorldPosition.WorldCamera = isoCamera;
			textItem.FollowWorldPosition.WorldPosition = worldPos;

			// go upwards and delete
			textItem.Text.transform.DOLocalMoveY (150f, 1.6f)
				.SetEase (Ease.OutSine)
				.OnComplete(textItem.DestroyOwner);
		}

		public Color GetColorForResource (ResourceType type)
		{
			switch (type) {
			case ResourceType.Coin:
				return view.CoinColor;
			case ResourceType.Diamond:
				return view.DiamondColor;
			case ResourceType.Energy:
				return view.EnergyColor;
			case ResourceType.Flower:
				return view.FlowerColor;
			case ResourceType.Compass:
				return view.CompassColor;
			case ResourceType.Seasonal:
				return view.SeasonalColor;
			default:
				// Any type not listed throws, so a new ResourceType needs a case here and a color
				// in FloatingTextView.
				throw new Exception ("No color defined for type: " + type.ToString ());
			}
		}

		public string GetIconStringForResource (ResourceType type)
		{
			switch (type) {
			case ResourceType.Coin:
				return TextMeshProConstants.Coins.ToFormattedString();
			case ResourceType.Diamond:
				return TextMeshProConstants.Diamonds.ToFormattedString();
			case ResourceType.Energy:
				return TextMeshProConstants.Energy.ToFormattedString();
			case ResourceType.Flower:
				return TextMeshProConstants.Flowers.ToFormattedString();
			case ResourceType.Compass:
				return TextMeshProConstants.Compass.ToFormattedString();
			case ResourceType.Seasonal:
				// Seasonal resources get an empty icon string instead of throwing.
				return string.Empty;
			default:
				throw new Exception ("No icon defined for type: " + type.ToString ());
			}
		}

		public Vector3 GetItemOffsetForSize(int size)
		{
			Assert.That(size > 0, "Size must be bigger than 0");
			Vector3 offset = Vector3.zero;

			// A missing or empty map gives a zero offset with no log; only a non-empty map that
			// lacks the size logs a warning.
			if (view.SizeToOffsetMap.Dictionary != null && view.SizeToOffsetMap.Dictionary.Count > 0)
			{
				if (view.SizeToOffsetMap.Dictionary.ContainsKey(size))
				{
					offset = view.SizeToOffsetMap.Dictionary[size];
				}
				else
				{
					Log.Warn(string.Format("No offset defined for size {0}. Using Vector3.zero!", size));
				}
			}

			return offset;
		}
	}
}
