using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Alsanor.Coroutines;
using Alsanor.Services.Core.Data;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// Keeps the chapter scores in their own SBS bucket, apart from the game state, where the
	/// server can rank players by chapter. Like the profile, the bucket is loaded on the first
	/// update and then kept.
	/// </summary>
	public class ChapterStateService
	{
		private const string ChapterBucket = "chapters";
		private const int FormatVersion = 1;
		private const int Timeout = 10;

		[Inject]
		public SceneStateService SceneStateService { private get; set; }

		private ChapterState chapterState;

		/// <summary>
		/// Sums the best scores of the finished scene's chapter and writes the sum when it
		/// changed. Failures are dropped: the scores are rebuilt from the game state on the next
		/// update.
		/// </summary>
		public void UpdateHighscore(SceneState scene)
		{
			var chapterId = scene.Config.ChapterId;
			var highscore = SceneStateService.Scenes
				.Where(state => state.Config.ChapterId == chapterId)
				.Sum(state => state.Highscore);

			var load = chapterState == null
				? Load().ContinueWith(state => { chapterState = state; })
				: Coroutines.Coroutines.Empty();

			Coroutines.Coroutines.Start(
				load.ContinueWith(() => UpdateAndSave(chapterId, highscore))
					.Catch(exception => { })
			);
		}

		private IEnumerator UpdateAndSave(string chapterId, long highscore)
		{
			long stored;
			if (chapterState.Highscores.TryGetValue(chapterId, out stored) && stored == highscore)
			{
				return Coroutines.Coroutines.Empty();
			}

			chapterState.Highscores[chapterId] = highscore;
			return KeyValueStore.WriteJsonToBucket(ChapterBucket, JsonConvert.SerializeObject(chapterState), FormatVersion, KeepMine);
		}

		private IEnumerator<ChapterState> Load()
		{
			var userId = Authentication.GetUserContext().user_id;
			return KeyValueStore.ReadFromBucket(ChapterBucket, userId, Timeout)
				.ContinueWith(result => result.IsEmpty()
					? new ChapterState()
					: JsonConvert.DeserializeObject<ChapterState>(result.Data.Data));
		}

		private static ISbsData KeepMine(ISbsData myData, ISbsData serverData)
		{
			return myData;
		}
	}
}
