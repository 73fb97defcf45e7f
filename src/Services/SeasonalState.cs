/*
 * Holds one player's progress in the current season: its id, time window, notification and
 * completion stamps, collected item ids and collected currency. The private fields are what JSON
 * reads and writes, while every public setter calls Assert.InWriteMode before storing. Config is
 * not serialized; SeasonalStateService attaches it after load by looking up the id. The collected
 * list is exposed through a GameStateList wrapper that is built in the constructor and rebuilt
 * after deserialization.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
	using Core;

	public class SeasonalState
	{
		[JsonProperty("id")]
		string id;

		[JsonConverter(typeof(UnixDateTimeConverter))]
		[JsonProperty("start")]
		DateTime startTime;
		[JsonConverter(typeof(UnixDateTimeConverter))]
		[JsonProperty("end")]
		DateTime endTime;
		[JsonConverter(typeof(UnixDateTimeConverter))]
		[JsonProperty("last_notification")]
		DateTime notificationShown;

		/// <summary>
		/// Item ids may repeat, because items that are not single-reward are added again on each
		/// collection.
		/// </summary>
		[JsonProperty("collected")]
		List<string> collectedIsoItems = new List<string>();
		[JsonProperty("collected_currency")]
		int collectedCurrency;

		[JsonConverter(typeof(UnixDateTimeConverter))]
		[JsonProperty("collection_completed")]
		DateTime collectionCompleted;

		[JsonIgnore]
		public SeasonalConfig Config;
        
        public SeasonalState()
        {
            CollectedIsoItems = new GameStateList<string>(collectedIsoItems);
        }


        [JsonIgnore]
		public string Id
		{
			get { return id; }
			set
			{
				Assert.InWriteMode ();
				id = value;
			}
		}

		[JsonIgnore]
		public DateTime StartTime
		{
			get { return startTime; }
			set
			{
				Assert.InWriteMode ();
				startTime = value;
			}
		}

		[JsonIgnore]
		public DateTime EndTime
		{
			get { return endTime; }
			set
			{
				Assert.InWriteMode ();
				endTime = value;
			}
		}

		[JsonIgnore]
		public DateTime NotificationShown
		{
			get { return notificationShown; }
			set
			{
				Assert.InWriteMode ();
				notificationShown = value;
			}
		}

		[JsonIgnore]
		public GameStateList<string> CollectedIsoItems
		{
			get;
			private set;
		}

		[JsonIgnore]
		public int CollectedCurrency
		{
			get { return collectedCurrency; }
			set
			{
				Assert.InWriteMode ();
				collectedCurrency = value;
			}
		}

		[JsonIgnore]
		public DateTime CollectionCompleted
		{
			get { return collectionCompleted; }
			set
			{
				Assert.InWriteMode ();
				collectionCompleted = value;
			}
		}

		[System.Runtime.Serialization.OnDeserialized]
		internal void OnDeserializedMethod(System.Runtime.Serialization.StreamingContext context)
		{
            // Rebuilt here so the wrapper refers to whatever list the field holds once JSON has
            // filled it.
            CollectedIsoItems = new GameStateList<string>(collectedIsoItems);
        }
    }
}
