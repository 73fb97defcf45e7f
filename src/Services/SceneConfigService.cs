/*
 * Describes each game scene from the scenes section of the config and answers ordering and unlock
 * questions about the scenes. SceneConfigService.Init parses the scenes into a map by id. It then
 * fills each scene's chapter id, chapter number and hidden-object flag from its id and groups the
 * scenes by chapter. The lookup, neighbour and flower queries all read those derived fields. The
 * extension classes turn a scene's id, chapter id and music name into numbers, tracking indices
 * and asset bundle or asset names.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Alsanor.Foundation.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    #region Configs
    public class SceneConfig
    {
        [JsonProperty("id")]
        public string SceneId;

        /// <summary>
        /// Not read from JSON. SceneConfigService.Init sets these from the id, so they keep their
        /// defaults for a scene built any other way.
        /// </summary>
        [JsonIgnore]
        public string ChapterId;
        [JsonIgnore]
        public int ChapterNumber;
        [JsonIgnore]
        public bool IsHiddenObjectScene;

        /// <summary>
        /// Newtonsoft keeps the initialised value when a key is absent, so these objects stay
        /// non-null for scenes without unlock or adventure data.
        /// </summary>
        [JsonProperty("unlock")]
        public UnlockConfig Unlock = new UnlockConfig();

        [JsonProperty("adventure")]
        public AdventureConfig Adventure = new AdventureConfig();

        [JsonProperty("mastery")]
        public long[] Mastery = new long[0];

        [JsonProperty("clueids")]
        public string[] ClueIds = new string[0];

        /// <summary>
        /// Used when the scene has no music key. It feeds MusicAssetBundleName and MusicAssetName.
        /// </summary>
        [JsonProperty("music")]
        public string Music = "mysterious_investigative_uncertain";

        public int TotalClues {
            get { return ClueIds.Length; }
        }

        public class AdventureConfig
        {
            [JsonProperty("cliffhanger")]
            public string CliffhangerId;
            [JsonProperty("after_cliffhanger")]
            public bool IsDialogueAfterCliffhanger;
        }

        public class UnlockConfig
        {
            [JsonProperty("flowers")]
            public int Flowers;
            [JsonProperty("stars")]
            public int Stars;
        }
    }

    public static class AdventureConfigExtensions
    {
        /// <summary>
        /// A null cliffhanger id and an empty one both mean no cliffhanger.
        /// </summary>
        public static bool HasCliffhanger(this SceneConfig.AdventureConfig config)
        {
            return !string.IsNullOrEmpty(config.CliffhangerId);
        }
    }
    #endregion

    public static class SceneConfigExtensions
    {
        /// <summary>
        /// Init marks every scene that fails this test as a hidden-object scene.
        /// </summary>
        public static bool IsAdventureScene(this SceneConfig config)
        {
            var sceneNumber = GetSceneNumber(config);
            return sceneNumber == SceneConstants.AdventureSceneId;
        }

        public static int GetChapterNumber(this SceneConfig config)
        {
            // Throws FormatException if the first three characters of the id are not an integer.
            // For example, an id starting 002 gives 2.
            return int.Parse(GetChapterId(config));
        }

        public static string GetChapterId(this SceneConfig config)
        {
            // Ids are read by position: characters 0 to 2 are the chapter and characters 4 to 5
            // the scene number, and the fourth character is never read. For example, 002-05 gives
            // chapter 002 and scene 05. An id shorter than six characters throws
            // ArgumentOutOfRangeException.
            return config.SceneId.Substring(0, 3);
        }

        public static int GetSceneNumber(this SceneConfig config)
        {
            return int.Parse(GetSceneNumberString(config));
        }

        public static string GetSceneNumberString(this SceneConfig config)
        {
            return config.SceneId.Substring(4, 2);
        }

        /// <summary>
        /// Counts scenes across chapters as if each earlier chapter held MaxScenesPerChapter - 1
        /// scenes. With M for that constant, chapter 2 scene 3 gives 3 + (2 - 1) * (M - 1) = M + 2.
        /// It is recomputed from the id, so it works before Init.
        /// </summary>
        public static int GetGlobalSceneNumber(this SceneConfig config)
        {
            return GetSceneNumber(config)
                + (GetChapterNumber(config) - 1) * (SceneConstants.MaxScenesPerChapter - 1);
        }

        /// <summary>
        /// This and the asset names below read ChapterId, which Init sets. Before that,
        /// string.Format writes the null ChapterId as an empty string.
        /// </summary>
        public static string SceneAssetBundleName(this SceneConfig config)
        {
            return string.Format("chapters/{0}/scene-{1}", config.ChapterId, config.SceneId);
        }

        public static string CliffhangerAssetBundleName(this SceneConfig config)
        {
            // Both placeholders are the chapter id, giving for example
            // chapters/002/cliffhanger-002.
            return string.Format("chapters/{0}/cliffhanger-{0}", config.ChapterId);
        }

        public static string CliffhangerStreamName(this SceneConfig config)
        {
            return string.Format("chapters/{0}/cliffhanger-{0}-stream", config.ChapterId);
        }

        public static string CliffhangerAssetName(this SceneConfig config)
        {
            return string.Format("{0}/cliffhangers/{1}.mp4", AssetBundleConstants.BundleRoot, config.ChapterId);
        }

        public static string ChapterLocalesAssetBundleName(this SceneConfig config)
        {
            return string.Format("chapters/{0}/" + AssetBundleConstants.ChapterLocalesBundleFormat, config.ChapterId);
        }

        public static string LocalesDialoguesAssetName(this SceneConfig config, string locale)
        {
            return string.Format(AssetBundleConstants.LocaleSceneDialguesAssetNameFormat, locale, config.ChapterId);
        }

        public static string LocalesHiddenObjectSceneItemsAssetName(this SceneConfig config, string locale)
        {
            return string.Format(AssetBundleConstants.LocaleHiddenObjectSceneItemsAssetNameFormat, locale, config.ChapterId, config.SceneId);
        }

        public static string LocalesAdventureSceneLineAssetName(this SceneConfig config, string locale)
        {
            return string.Format(AssetBundleConstants.LocaleAdventureSceneLineAssetNameFormat, locale, config.ChapterId);
        }

        public static string ChapterThumbnailsAssetBundleName(this SceneConfig config)
        {
            return string.Format("chapters/{0}/" + AssetBundleConstants.ChapterThumbnailsBundleFormat, config.ChapterId);
        }

        public static string ChapterThumbnailsAssetName(this SceneConfig config)
        {
            return string.Format(AssetBundleConstants.ChapterThumbnailsAssetNameFormat, config.ChapterId, config.GetSceneNumberString());
        }

        public static string MusicAssetBundleName(this SceneConfig config)
        {
            return string.Format("music/music-{0}", config.Music);
        }

        public static string MusicAssetName(this SceneConfig config)
        {
            return string.Format(AssetBundleConstants.BundleRoot + "/music/{0}.wav", config.Music);
        }

        public static string GetDialogueAssetBundleName(this SceneConfig config)
        {
            return string.Format("chapters/{0}/chapter-{0}-dialogue.hd", config.ChapterId);
        }

        public static string CluesAssetBundleName(this SceneConfig config)
        {
            var cluesAssetBundleName = string.Format(AssetBundleConstants.ClueBundleFormat, config.ChapterId);
            return string.Format("chapters/{0}/{1}", config.ChapterId, cluesAssetBundleName);
        }

        public static string GetDialogueGeneralAssetName(this SceneConfig config)
        {
            return string.Format(AssetBundleConstants.ChapterDialogueAssetNameFormat, config.ChapterId, "dialogues");
        }

        public static string GetDialogueAdventureAssetName(this SceneConfig config)
        {
            return string.Format(AssetBundleConstants.ChapterDialogueAssetNameFormat, config.ChapterId, "adventure");
        }

        public static string GetDialogueJournalAssetName(this SceneConfig config)
        {
            return string.Format(AssetBundleConstants.ChapterDialogueAssetNameFormat, config.ChapterId, "journal");
        }

        /// <summary>
        /// Pads to three digits, so 2 becomes 002. That is the form GetChapterId reads back for
        /// chapters 1 to 999.
        /// </summary>
        public static string ToChapterId(int chapter)
        {
            return string.Format("{0:D3}", chapter);
        }
    }

    public static class SceneConfigTrackingExtensions
    {
        /// <summary>
        /// Unlike GetGlobalSceneNumber, this reserves MaxScenesPerChapter slots per chapter and
        /// takes the chapter from the field Init sets. With M as that constant, chapter 2 scene 3
        /// maps to M + 3.
        /// </summary>
        public static int ToTrackingIndex(this SceneConfig config)
        {
            var chapterIndex = config.ChapterNumber;
            var sceneIndex = config.GetSceneNumber();
            return (chapterIndex - 1) * SceneConstants.MaxScenesPerChapter + sceneIndex;
        }
    }

    public class SceneConfigService
    {
        public IEnumerable<SceneConfig> Configs
        {
            get { return configs.Values; }
        }

        private Dictionary<string, SceneConfig> configs;
        /// <summary>
        /// Holds per-chapter lists in the order the configs dictionary was enumerated during Init.
        /// The neighbour lookups depend on that order.
        /// </summary>
        private Dictionary<int, List<SceneConfig>> chapterSceneConfigs;


        /// <summary>
        /// A parse failure is logged and leaves configs empty; after the loop below, every scene has
        /// its derived chapter fields set.
        /// </summary>
        public void Init(JSONNode json)
        {
            var unwrappedNode = json.Unwrap();
            try
            {
                configs = JsonConvert.DeserializeObject<List<SceneConfig>>(unwrappedNode["scenes"].ToString())
                        .ToDictionary(
                            scene => scene.SceneId,
                            scene => scene
                        );
            }
            catch (System.Exception ex)
            {
                // The exception and each of its inner exceptions are logged.
                configs = new Dictionary<string, SceneConfig>();
                while (ex != null)
                {
                    Debug.Log(ex);
                    SBSErrorReporter.Log(
                        Alsanor.Services.ErrorAnalytics.ErrorAnalytics.LogSeverity.Warning, ex.Message, ex.StackTrace, null);
                    ex = ex.InnerException;
                }
            }
            
            chapterSceneConfigs = new Dictionary<int, List<SceneConfig>>();
            // This loop runs outside the try, so an id whose chapter part is not numeric makes
            // Init throw. After a parse failure, configs is empty and so is every chapter map.
            foreach (var sceneConfig in configs)
            {
                var config = sceneConfig.Value;
                config.ChapterId = config.GetChapterId();
                config.ChapterNumber = config.GetChapterNumber();
                config.IsHiddenObjectScene = !config.IsAdventureScene();
                chapterSceneConfigs.AddElementToList(config.ChapterNumber, config);
            }
        }

        public bool HasConfig(string id)
        {
            return configs.ContainsKey(id);
        }

        public SceneConfig GetConfig(string id)
        {
            // Throws KeyNotFoundException for an unknown id; HasConfig can check first.
            return configs[id];
        }

        public List<SceneConfig> GetConfigs(int chapterNumber)
        {
            // Throws KeyNotFoundException for a chapter with no scenes. GetChapterCount counts
            // only chapters that have at least one scene.
            return chapterSceneConfigs[chapterNumber];
        }

        public SceneConfig GetPreviousConfig(SceneConfig config)
        {
            var currentChapterSceneConfigs = chapterSceneConfigs[config.ChapterNumber];
            // IndexOf compares by reference here, since SceneConfig defines no equality.
            var index = currentChapterSceneConfigs.IndexOf(config);

            if (index > 0)
            {
                return currentChapterSceneConfigs[index - 1];
            }
            // At the first scene of a chapter, this falls back to the last scene of the preceding
            // chapter. It returns null when that chapter number has no scenes.
            if (chapterSceneConfigs.ContainsKey(config.ChapterNumber - 1))
            {
                return chapterSceneConfigs[config.ChapterNumber - 1].LastOrDefault();
            }
            return null;
        }

        public SceneConfig GetNextConfig(SceneConfig config)
        {
            var currentChapterSceneConfigs = chapterSceneConfigs[config.ChapterNumber];
            var index = currentChapterSceneConfigs.IndexOf(config);
            // At the last scene, this moves to the first scene of the next chapter number. A gap
            // in chapter numbers ends the walk with null.
            if (index < currentChapterSceneConfigs.Count -1)
            {
                return currentChapterSceneConfigs[index + 1];
            }
            if (chapterSceneConfigs.TryGetValue(config.ChapterNumber + 1, out currentChapterSceneConfigs))
            {
                return currentChapterSceneConfigs.FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// The lower bound is exclusive and the upper bound inclusive. With 10 and 20, scenes
        /// needing 10 flowers are left out and scenes needing 20 are kept. Adventure scenes never
        /// match.
        /// </summary>
        public IEnumerable<SceneConfig> GetConfigsInFlowersRange(int excludingMinFlowers, int includingMaxFlowers)
        {
            return Configs.Where(s => s.IsHiddenObjectScene
                                        && excludingMinFlowers < s.Unlock.Flowers
                                        && s.Unlock.Flowers <= includingMaxFlowers);
        }

        public SceneConfig GetLastConfigInFlowersRange(int excludingMinFlowers, int includingMaxFlowers)
        {
            // Returns the last match in enumeration order, using the same test as
            // GetConfigsInFlowersRange, or null if nothing matches.
            return Configs.LastOrDefault(s => s.IsHiddenObjectScene
                                        && excludingMinFlowers < s.Unlock.Flowers
                                        && s.Unlock.Flowers <= includingMaxFlowers);
        }

        public SceneConfig GetNextUnlockableConfig(int maxFlowers)
        {
            // Picks the first match in enumeration order, not the lowest requirement, among
            // hidden-object scenes needing more than maxFlowers.
            return Configs.FirstOrDefault(s => s.IsHiddenObjectScene 
                                        && s.Unlock.Flowers > maxFlowers);
        }

        public int GetUnlockedSceneNumber(int flowers)
        {
            // Counts hidden-object scenes whose requirement is at most flowers; adventure scenes
            // are never counted.
            return Configs.Count(c => c.IsHiddenObjectScene && c.Unlock.Flowers <= flowers);
        }

        public List<int> GetFlowerThresholds(int minFlowers, int maxFlowers)
        {
            // Slot 0 starts at 0 and is overwritten by each requirement at or below minFlowers, so
            // it ends as the last such requirement met. Requirements in between are appended, and
            // the first requirement above maxFlowers is appended before the loop stops. With
            // requirements 0, 5, 10, 15, 20 in that order and a range of 7 to 12, the result is 5,
            // 10, 15.
            var thresholds = new List<int> {0};
            foreach (var config in Configs)
            {
                if (config.IsHiddenObjectScene)
                {
                    if (config.Unlock.Flowers <= minFlowers)
                    {
                        thresholds[0] = config.Unlock.Flowers;
                    }
                    else if (config.Unlock.Flowers > maxFlowers)
                    {
                        thresholds.Add(config.Unlock.Flowers);
                        break;
                    }
                    else
                    {
                        thresholds.Add(config.Unlock.Flowers);
                    }
                }
            }
            return thresholds;
        }

        public int GetChapterCount() {
            return chapterSceneConfigs.Count;
        }
    }

}
