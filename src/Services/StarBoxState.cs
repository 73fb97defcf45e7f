/*
 * Persists three box counters: star boxes owned, mastery boxes owned, and a separate mastery
 * counter stored under the key "count". Each setter calls Assert.InWriteMode before writing.
 */
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;


namespace Alsanor.Adv5.Services
{
	public class StarBoxState 
	{	
		[JsonProperty("starboxes")]
		int starBoxes;

		[JsonProperty("masteryboxes")]
		int masteryBoxes;

		/// <summary>
		/// Separate from MasteryBoxes; StarBoxStateService increments and resets it on its own.
		/// </summary>
		[JsonProperty("count")]
		[System.ComponentModel.DefaultValue(0)]
		int masteryBoxesCount;
		
		[JsonIgnore]
		public int StarBoxes 
		{
			get { return starBoxes; }
			set
			{
				Assert.InWriteMode ();
				starBoxes = value;
			}

		}

		[JsonIgnore]
		public int MasteryBoxes 
		{
			get { return masteryBoxes; }
			set
			{
				Assert.InWriteMode ();
				masteryBoxes = value;
			}

		}

		[JsonIgnore]
		public int MasteryBoxesCount 
		{
			get { return masteryBoxesCount; }
			set
			{
				Assert.InWriteMode ();
				masteryBoxesCount = value; 
			}
		}

	}

	
}
