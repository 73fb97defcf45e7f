/*
 * Holds one placed item's saved state for Json.NET: private fields carry the JSON keys, and public
 * properties expose them with setters that call Assert.InWriteMode before storing. The grid origin
 * is kept out of JSON and round-trips through the x and y fields via the serialization callbacks.
 * Fields marked JsonIgnore are runtime-only, and Config and GroundTileConfig are filled afterwards
 * by IsoItemStateService.AssignConfigs.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Landmark;

namespace Alsanor.Adv5.Services
{
	public class IsoItemState
	{
		[JsonProperty("x")] private int x;

		[JsonProperty("y")] private int y;

		[JsonProperty("id")] private string id;

		[DefaultValue(1)]
		[JsonProperty("level")] private int level = 1;

		[JsonIgnore]
		private IntVector origin = IntVector.Zero;

		/// <summary>
		/// DateTime.MinValue marks "not set": FinishUpgrade resets the value to it, and the
		/// instant-cost check treats values at or below it as having no timer.
		/// </summary>
		[JsonConverter(typeof(UnixDateTimeConverter))]
		[JsonProperty("upgr_fin")]
		private DateTime lastUpgradeFinished = DateTime.MinValue;

		[DefaultValue(false)]
		[JsonProperty("upgr_in_prg")]
		private bool isUpgradeInProgress;

		/// <summary>
		/// Stays at MinValue until coins are collected; the state service sets it for buildings
		/// found at MinValue on load.
		/// </summary>
		[JsonConverter(typeof(UnixDateTimeConverter))]
		[JsonProperty("coin_col")]
		private DateTime lastCoinsCollect = DateTime.MinValue;

		[DefaultValue(0)]
		[JsonProperty("base_flowers")]
		private int baseFlowers;

		[DefaultValue(0)]
		[JsonProperty("bar")]
		private int levelBarProgress;

		[DefaultValue(LandmarkVideoAdState.None)]
		[JsonProperty("ad")]
		private LandmarkVideoAdState videoAdState;

		[JsonConverter(typeof(UnixDateTimeConverter))]
		[JsonProperty("cd_fin")]
		private DateTime lastCooldownFinished = DateTime.MinValue;

		/// <summary>
		/// These public runtime fields, unlike the properties, are written without the write-mode
		/// assert.
		/// </summary>
		[JsonIgnore] public IntVector TempPosition = IntVector.Zero;

		[JsonIgnore] public bool IsCelebrationInProgress;

		[JsonIgnore] public bool IsInPlacementMode;

		[JsonIgnore] public bool IsInMovementMode;

		[JsonIgnore] public IsoItemConfig Config;

		[JsonIgnore] public IsoItemConfig GroundTileConfig;
		
		[JsonIgnore]
		public string Id
		{
			get { return id; }
			set
			{
				Assert.InWriteMode();
				id = value;
			}
		}

		[JsonIgnore]
		public int Level
		{
			get { return level; }
			set
			{
				Assert.InWriteMode();
				level = value;
			}
		}

		[JsonIgnore]
		public IntVector Origin
		{
			get { return origin; }
			set
			{
				Assert.InWriteMode();
				origin = value;
			}
		}

		[JsonIgnore]
		public DateTime LastUpgradeFinished
		{
			get { return lastUpgradeFinished; }
			set
			{
				Assert.InWriteMode();
				lastUpgradeFinished = value;
			}
		}

		[JsonIgnore]
		public bool IsUpgradeInProgress
		{
			get { return isUpgradeInProgress; }
			set
			{
				Assert.InWriteMode();
				isUpgradeInProgress = value;
			}
		}

		[JsonIgnore]
		public DateTime LastCoinsCollect
		{
			get { return lastCoinsCollect; }
			set
			{
				Assert.InWriteMode();
				lastCoinsCollect = value;
			}
		}

		[JsonIgnore]
		public int BaseFlowers
		{
			get { return baseFlowers; }
			set
			{
				Assert.InWriteMode();
				baseFlowers = value;
			}
		}

		[JsonIgnore]
		public int LevelBarProgress
		{
			get { return levelBarProgress; }
			set
			{
				Assert.InWriteMode();
				levelBarProgress = value;
			}
		}

		[JsonIgnore]
		public int LevelDotProgress
		{
			// Integer division drops a partly filled dot: with 3 bars per dot, 7 bars give 2 dots.
			get { return levelBarProgress / LandmarkConstants.BarsPerDot; }
		}

		[JsonIgnore]
		public LandmarkVideoAdState VideoAdState
		{
			get { return videoAdState; }
			set
			{
				Assert.InWriteMode();
				videoAdState = value;
			}
		}

		[JsonIgnore]
		public DateTime LastCooldownFinished
		{
			get { return lastCooldownFinished; }
			set
			{
				Assert.InWriteMode();
				lastCooldownFinished = value;
			}
		}

		/// <summary>
		/// Copies origin into x and y just before writing, since origin itself is not serialized.
		/// </summary>
		[OnSerializing]
		internal void OnSerializingMethod(StreamingContext context)
		{
			x = origin.X;
			y = origin.Y;
		}

		/// <summary>
		/// Restores origin from the x and y values read from JSON.
		/// </summary>
		[OnDeserialized]
		internal void OnDeserializedMethod(StreamingContext context)
		{
			origin.X = x;
			origin.Y = y;
		}
	}
}
