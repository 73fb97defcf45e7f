using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// The player's score in each chapter: the sum of the best scores of its scenes, by chapter
	/// id.
	/// </summary>
	public class ChapterState
	{
		[JsonProperty("highscores")]
		public Dictionary<string, long> Highscores = new Dictionary<string, long>();
	}
}
