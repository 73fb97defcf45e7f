/*
 * Models one dialogue line as Unity-serialized fields, with defaults for type, speaker and mood.
 * Its extensions read which character or clue stands in each screen slot and that slot's mood.
 * DialoguePositionExtensions maps a slot to an x position proportional to screen width, a facing
 * sign and a sorting order.
 */
using System.Linq;
using System;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Json.Models;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    [Serializable]
    public class DialogueLineConfig
    {
        [SerializeField] int scene;
        [SerializeField] int clue;
        [SerializeField] string type = "Before";
        [SerializeField] string speaker = DialogueConfigService.DefaultCharacter;
        [SerializeField] string mood = DialogueConfigService.DefaultMood;
        [SerializeField] string identifier = string.Empty;
        [SerializeField] DialogueCharactersConfig positions;
        [SerializeField] DialogueCharactersConfig moods;


        public DialogueLineConfig() {}

        /// <summary>
        /// DialogueConfigService uses this for missing lines. Only the key is set, so speaker and
        /// mood keep their defaults and both slot configs stay null.
        /// </summary>
        public DialogueLineConfig(string identifier)
        {
            this.identifier = identifier;
        }

        public DialogueLineConfig(string speaker, string identifier)
        {
            this.speaker = speaker;
            this.identifier = identifier;
        }

        /// <summary>
        /// Lists the four character slots from left to right. Clue is left out, so helpers that
        /// walk this list never treat the clue slot as a character.
        /// </summary>
        public static readonly List<DialoguePosition> DialoguePositions = new List<DialoguePosition>()
        {
            DialoguePosition.Left,
            DialoguePosition.LeftCenter,
            DialoguePosition.RightCenter,
            DialoguePosition.Right
        };

        public int Scene { get { return scene; } }
        public int Clue { get { return clue; } }
        public DialogueType Type { get { return EnumCache<DialogueType>.TryParse(type, DialogueType.Before); } }
        public string SpeakerName { get { return speaker; } }
        public string Mood { get { return mood; } }
        public string TextKey { get { return identifier; } }
        public DialogueCharactersConfig Positions { get { return positions; } }
        public DialogueCharactersConfig Moods { get { return moods; } }
    }

    public static class DialogueLineConfigExtensions
    {
        public static string GetMoodAtPosition(this DialogueLineConfig config, DialoguePosition position)
        {
            return config.Moods == null ? string.Empty : config.Moods.GetValue(position);
        }

        public static string GetObjectAtPosition(this DialogueLineConfig config, DialoguePosition position)
        {
            // A null Positions and a null slot both give an empty string, so callers can compare
            // the result without null checks.
            if (config.Positions != null)
            {
                var value = config.Positions.GetValue(position);
                if (value != null)
                    return value;
            }
            
            return string.Empty;
        }

        public static List<string> GetSpeakerAndAllCharacters(this DialogueLineConfig config)
        {
            // Collects the non-empty occupants of the four character slots from left to right,
            // then appends the speaker. The speaker is added even when already listed or empty, so
            // the result may hold duplicates.
            var list = DialogueLineConfig.DialoguePositions.Select(position => config.GetObjectAtPosition(position)).Where(obj => !obj.IsNullOrEmpty()).ToList();
            list.Add(config.SpeakerName);
            return list;
        }

        public static string GetClueName(this DialogueLineConfig config)
        {
            return config.GetObjectAtPosition(DialoguePosition.Clue);
        }

        public static DialoguePosition GetSpeakerPosition(this DialogueLineConfig config)
        {
            // Checks the slots from left to right and returns the first match, and a speaker in no
            // slot, such as a caption, falls back to Left. For example, "june" standing only at
            // RightCenter yields RightCenter.
            if (config.SpeakerName == config.GetObjectAtPosition(DialoguePosition.Left)) {
                return DialoguePosition.Left;
            } else if (config.SpeakerName == config.GetObjectAtPosition(DialoguePosition.LeftCenter)) {
                return DialoguePosition.LeftCenter;
            } else if (config.SpeakerName == config.GetObjectAtPosition(DialoguePosition.RightCenter)) {
                return DialoguePosition.RightCenter;
            } else if (config.SpeakerName == config.GetObjectAtPosition(DialoguePosition.Right)) {
                return DialoguePosition.Right;
            } else {
                return DialoguePosition.Left;
            }
        }

        public static bool IsCaption(this DialogueLineConfig config)
        {
            // This is an exact, case-sensitive match, unlike IsCharacterName.
            return config.SpeakerName == DialogueConfigService.CaptionId;
        }

        public static OptionalResult<string> GetMood(this DialogueLineConfig config, string characterName)
        {
            // Takes the mood of the first slot, in list order, that holds this character. With no
            // match, FirstOrDefault passes null to OptionalResult.Create.
            return OptionalResult.Create(DialogueLineConfig.DialoguePositions
                .Where(pos => config.GetObjectAtPosition(pos) == characterName)
                .Select(pos => config.GetMoodAtPosition(pos))
                .FirstOrDefault());
        }
    }

    public static class DialoguePositionExtensions
    {
        public static float GetX(this DialoguePosition position)
        {
            switch (position)
            {
            // Positions are fractions of the current screen width: on a 1000-pixel-wide screen,
            // Left is at 140 and Right at 860.
            case DialoguePosition.Left:        return Screen.width * 0.14f;
            case DialoguePosition.LeftCenter:  return Screen.width * 0.25f;
            case DialoguePosition.Clue:        return Screen.width * 0.50f;
            case DialoguePosition.RightCenter: return Screen.width * 0.75f;
            case DialoguePosition.Right:       return Screen.width * 0.86f;
            default:                           return 0.0f;
            }
        }

        public static int GetFacing(this DialoguePosition position)
        {
            // Returns 1 for the two left slots and -1 for every other slot, Clue included.
            return position == DialoguePosition.Left || position == DialoguePosition.LeftCenter ? 1 : -1;
        }

        public static int GetSortingOrder(this DialoguePosition position)
        {
            // The outer slots get 1, while the inner slots and Clue get 0.
            return (position == DialoguePosition.Left || position == DialoguePosition.Right) ? 1 : 0;
        }
    }
}
