/*
 * Decides which chapters are available, using one release date per chapter number. Init must run
 * first: it unwraps the JSON and maps each chapter entry by its number. A chapter counts as
 * available only when three things hold. It has an entry, its release time is at or before the
 * scheduler's current UTC time, and its number does not exceed the scene config service's chapter
 * count.
 */
using System;
using Alsanor.Adv5.Core;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Newtonsoft.Json;
using System.Linq;

namespace Alsanor.Adv5.Services
{
    public class ChapterConfigService
    {
        [Inject]
        public IScheduler Scheduler { private get; set; }

        [Inject]
        public SceneConfigService SceneConfigService { private get; set; }

        Dictionary<int, DateTime> configs;

        public void Init(JSONNode json)
        {
            var specificJson = json.Unwrap();
            var configList = JsonConvert.DeserializeObject<List<ChapterConfig>>(specificJson["chapters"].ToString());
            // ToDictionary throws if two entries share a chapter number.
            configs = configList.ToDictionary(chapter => chapter.ChapterNumber, chapter => chapter.ReleaseDate);
        }

        public bool HasChapterConfig(int chapterNumber)
        {
            return configs.ContainsKey(chapterNumber);
        }

        public DateTime GetReleaseDate(int chapterNumber)
        {
            // Throws KeyNotFoundException for an unknown number, so call HasChapterConfig first.
            return configs[chapterNumber];
        }

        public int GetAvailableChapterCount()
        {
            // Applies the same release and scene-count tests as IsChapterAvailable to every stored
            // chapter.
            return configs.Count(kv => IsReleased(kv.Value) && IsChapterNumberInSceneConfigs(kv.Key));
        }

        public bool IsChapterAvailable(int chapterNumber)
        {
            return HasChapterConfig(chapterNumber)
                && IsReleased(GetReleaseDate(chapterNumber))
                && IsChapterNumberInSceneConfigs(chapterNumber);
        }

        private bool IsReleased(DateTime releaseDate)
        {
            return releaseDate <= Scheduler.UtcNow;
        }

        private bool IsChapterNumberInSceneConfigs(int chapterNumber)
        {
            return chapterNumber <= this.SceneConfigService.GetChapterCount();
        }
    }
}
