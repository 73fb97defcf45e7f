using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// Counters kept for the HUD badges and for tracking: the shop items unlocked since the shop
	/// was last looked at, the clues found and not yet looked at, and the rounds played.
	/// </summary>
	public class CacheState
	{
		[JsonProperty("unlocked_items")]
		private readonly List<string> unlockedIsoItems = new List<string>();

		[JsonProperty("unseen_clues")]
		private int unseenClues;

		[JsonProperty("scenes_played")]
		private int scenesPlayed;

		[JsonIgnore]
		public GameStateList<string> UnlockedIsoItems { get; private set; }

		[JsonIgnore]
		public int UnseenClues
		{
			get { return unseenClues; }
			set
			{
				Assert.InWriteMode();
				unseenClues = value;
			}
		}

		[JsonIgnore]
		public int ScenesPlayed
		{
			get { return scenesPlayed; }
			set
			{
				Assert.InWriteMode();
				scenesPlayed = value;
			}
		}

		public CacheState()
		{
			UnlockedIsoItems = new GameStateList<string>(unlockedIsoItems);
		}

		[OnDeserialized]
		internal void OnDeserializedMethod(StreamingContext context)
		{
			UnlockedIsoItems = new GameStateList<string>(unlockedIsoItems);
		}
	}
}
