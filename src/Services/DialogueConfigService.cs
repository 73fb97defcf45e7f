/*
 * Stores dialogue lines grouped by set id, which the getters treat as a chapter id, with each
 * group keyed by text key. Queries filter these lines by scene, clue and type. Init must run
 * before AddDialogueSet or any getter, because it creates the store, and calling it again discards
 * every set. A missing chapter or key logs a warning and returns an empty list or a new line
 * holding just the key.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Alsanor.Json.Models;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using NLog;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    public class DialogueConfigService
    {
        /// <summary>
        /// These statics also serve as field defaults in DialogueLineConfig and as the reserved
        /// speaker names tested by IsCharacterName.
        /// </summary>
        public static string DefaultCharacter = "june";
        public static string DefaultMood = "idle";
        public static string CaptionId = "CAPTION";
        public static string AnswerId = "ANSWER";
        public static string QuestionId = "QUESTION";
        public static string NoteId = "NOTE";

        private const string MissingChapterWarningText = "No dialogue chapter config found for: {0}";
        readonly private Log Log = Log.Logger<DialogueConfigService>();
        Dictionary<string, Dictionary<string, DialogueLineConfig>> configs;

        public void Init()
        {
            configs = new Dictionary<string, Dictionary<string, DialogueLineConfig>>();
        }

        public void AddDialogueSet(string setId, List<DialogueLineConfig> lines)
        {
            // Lines without a text key are dropped, and ToDictionary throws if two lines in the
            // same call share a key.
            var keyedDictionary = lines.Where(line => !string.IsNullOrEmpty(line.TextKey))
                .ToDictionary(line => line.TextKey, line => line);

            // For an existing set, new keys are merged in, while a key already present keeps its
            // first line.
            if (configs.ContainsKey(setId)) {
                foreach (var pair in keyedDictionary) {
                    configs[setId].TryAdd(pair.Key, pair.Value);
                }
            } else {
                configs[setId] = keyedDictionary;
            }
        }

        public DialogueLineConfig GetLine(string chapter, string textKey)
        {
            if (!configs.ContainsKey(chapter))
            {
                Log.Warn(MissingChapterWarningText, chapter);
                return new DialogueLineConfig(textKey);
            }
            if (!configs[chapter].ContainsKey(textKey))
            {
                Log.Warn("Missing dialogue line for text key [{0}]", textKey);
                return new DialogueLineConfig(textKey);
            }

            return configs[chapter][textKey];
        }

        /// <summary>
        /// Get all the dialogue configs for a HO queried by SceneConfig and clue(Not zeroIndex)
        /// </summary> 
        public IEnumerable<DialogueLineConfig> GetAllDialogueLinesInHO(SceneConfig config, int clueIndex)
        {
            // clueIndex is zero-based but Clue in the data starts at 1. For example, clueIndex 2
            // keeps lines in this scene whose Clue is 3 or higher.
            var sceneNumber = config.GetSceneNumber();
            var clue = clueIndex + 1;
            return GetAllDialogueLines(config.ChapterId).Where(line => line.Scene == sceneNumber && line.Clue >= clue);
        }

        /// <summary>
        /// Get all the dialogue configs for a HO queried by chapterNumber,sceneNumber,clue
        /// </summary> 
        public IEnumerable<DialogueLineConfig> GetDialogueLinesInHO(string chapterId, int sceneNumber, int clue, DialogueType type)
        {
            return GetAllDialogueLines(chapterId).Where(line => line.Type == type && line.Scene == sceneNumber && line.Clue == clue);
        }

        /// <summary>
        /// Get all the dialogue configs for an Adventure queried by sceneconfig(chapter)
        /// </summary> 
        public IEnumerable<DialogueLineConfig> GetAllDialogueLinesInAdventure(SceneConfig config)
        {
            // Requiring Clue above 0 leaves out the clue-0 lines that
            // GetAllAdventureSceneCharacterMoodsInChapter reads.
            return GetAllDialogueLines(config.ChapterId).Where(line =>line.Scene == SceneConstants.AdventureSceneId && line.Clue > 0);
        }

        /// <summary>
        /// Get all the dialogue configs for an Adventure queried by sceneconfig(chapter) and type(Before, During or After)
        /// </summary> 
        public IEnumerable<DialogueLineConfig> GetDialogueLinesInAdventure(SceneConfig config, DialogueType type)
        {
            return GetAllDialogueLinesInAdventure(config).Where(line => line.Type == type);
        }

        public IEnumerable<DialogueLineConfig> GetAllDialogueLines(string chapter)
        {
            if (!configs.ContainsKey(chapter))
            {
                Log.Warn(MissingChapterWarningText, chapter);
                return new List<DialogueLineConfig>();
            }
            // Copies the values into a new list, so later AddDialogueSet calls do not change a
            // result already handed out.
            return configs[chapter].Values.ToList();
        }

        public List<KeyValuePair<string, string>> GetAllAdventureSceneCharacterMoodsInChapter(string chapter)
        {
            if (!configs.ContainsKey(chapter))
            {
                Log.Warn(MissingChapterWarningText, chapter);
                return new List<KeyValuePair<string, string>>();
            }

            Dictionary<string, DialogueLineConfig> configsForChapter = configs[chapter];
            // Keeps clue-0 adventure-scene lines whose speaker is a character, not a caption,
            // note, question or answer. It then pairs each speaker with a mood, and Distinct drops
            // repeated pairs because KeyValuePair compares by value.
            return configsForChapter
                    .Where(line => line.Value.Clue == 0 && line.Value.Scene == SceneConstants.AdventureSceneId && IsCharacterName(line.Value.SpeakerName))
                    .Select(line => new KeyValuePair<string, string>(line.Value.SpeakerName, line.Value.Mood))
                    .Distinct()
                    .ToList();
        }

        public static bool IsCharacterName(string name)
        {
            // The comparison ignores case, so "caption" is excluded too. A null name differs from
            // every id and so counts as a character.
            return string.Compare(name, DialogueConfigService.NoteId, true) != 0 
                && string.Compare(name, DialogueConfigService.CaptionId, true) != 0
                && string.Compare(name, DialogueConfigService.QuestionId, true) != 0
                && string.Compare(name, DialogueConfigService.AnswerId, true) != 0;
        }
    }
}
