using System;
using System.Collections.Generic;
using System.Text;
using NLog;
using Newtonsoft.Json.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Holds the texts of the current language: the game locales (bundled ones first, downloaded
    /// ones added on top) and the dialogue locales of the current dialogue. A text's placeholders
    /// are named, e.g. GetText("reward.iso.title", "amount", 3) fills {amount} with 3.
    /// </summary>
    public class LocalisationService
    {
        private readonly Log Log = NLog.Log.Logger<LocalisationService>();

        private readonly Dictionary<string, string> gameLocales = new Dictionary<string, string>();
        private readonly Dictionary<string, string> dialogueLocales = new Dictionary<string, string>();
        private readonly HashSet<string> reportedMissingKeys = new HashSet<string>();

        [Inject]
        public SettingsStateService SettingsStateService { private get; set; }

        public AlsanorSystemLanguage CurrentLanguage { get; private set; }

        /// <summary>
        /// The locale the locale bundles and assets are named by, e.g. "en" or "de-DE".
        /// </summary>
        public string CurrentBundleLocale
        {
            get { return CurrentLanguage.ToCrowdInCode(); }
        }

        /// <summary>
        /// The player's chosen language if the game state holds one, else the device language; a
        /// language the game does not support falls back to the default.
        /// </summary>
        public void InitLanguage()
        {
            var isoCode = SettingsStateService.GetUserLanguageIsoCode();
            var language = !isoCode.IsNullOrEmpty()
                ? AlsanorSystemLanguageExtensions.FromIsoCode(isoCode)
                : AlsanorSystemLanguageExtensions.ApplicationLanguage();
            CurrentLanguage = SupportedLanguages.IsSupported(language) ? language : SupportedLanguages.DefaultLanguage;
            Log.Info("language {0}, bundle locale {1}", CurrentLanguage, CurrentBundleLocale);
        }

        /// <summary>
        /// Starts over with the given game locales.
        /// </summary>
        public void Init(JSONNode json)
        {
            gameLocales.Clear();
            AddGameLocales(json);
        }

        /// <summary>
        /// Adds the texts to the game locales, replacing those of the same key; null adds nothing.
        /// </summary>
        public void AddGameLocales(JSONNode json)
        {
            Add(gameLocales, json);
        }

        /// <summary>
        /// The texts of the dialogue now played replace those of the one before.
        /// </summary>
        public void ReplaceDialoguesLocales(JSONNode json)
        {
            dialogueLocales.Clear();
            Add(dialogueLocales, json);
        }

        /// <summary>
        /// The replacements are pairs of a placeholder name and its value. A missing key gives the
        /// key itself (and a warning, once per key), and the text-keys language shows every key.
        /// </summary>
        public string GetText(string key, params object[] replacements)
        {
            string text;
            if (CurrentLanguage == AlsanorSystemLanguage.TextKeys
                || !(dialogueLocales.TryGetValue(key, out text) || gameLocales.TryGetValue(key, out text)))
            {
                if (CurrentLanguage != AlsanorSystemLanguage.TextKeys && reportedMissingKeys.Add(key))
                {
                    Log.Warn("missing text {0}", key);
                }

                return key;
            }

            if (replacements == null)
            {
                return text;
            }

            var builder = new StringBuilder(text);
            for (var i = 0; i + 1 < replacements.Length; i += 2)
            {
                builder.Replace("{" + replacements[i] + "}", Convert.ToString(replacements[i + 1]));
            }

            return builder.ToString();
        }

        public string GetIsoItemName(string isoItemId)
        {
            return GetText(string.Format("iso.{0}.name", isoItemId));
        }

        public string GetSceneName(string sceneId)
        {
            return GetText(string.Format("scene.{0}.name", sceneId));
        }

        public string GetPhotobookTitle(string photoId)
        {
            return GetText(string.Format("photobook.{0}.title", photoId));
        }

        public string GetPhotobookDescription(string photoId)
        {
            return GetText(string.Format("photobook.{0}.description", photoId));
        }

        /// <summary>
        /// The two largest units of the span, e.g. 1 day 5 hours as "1d 5h", 4 minutes 2 seconds
        /// as "4m 2s"; under a minute only the seconds. The unit texts come from the locales.
        /// </summary>
        public string GetShortLocalizedTimeSpan(TimeSpan timeSpan)
        {
            if (timeSpan < TimeSpan.Zero)
            {
                timeSpan = TimeSpan.Zero;
            }

            if (timeSpan.TotalDays >= 1)
            {
                return Join(Unit("time.short.days", timeSpan.Days), Unit("time.short.hours", timeSpan.Hours));
            }

            if (timeSpan.TotalHours >= 1)
            {
                return Join(Unit("time.short.hours", timeSpan.Hours), Unit("time.short.minutes", timeSpan.Minutes));
            }

            if (timeSpan.TotalMinutes >= 1)
            {
                return Join(Unit("time.short.minutes", timeSpan.Minutes), Unit("time.short.seconds", timeSpan.Seconds));
            }

            return Unit("time.short.seconds", timeSpan.Seconds);
        }

        private string Unit(string key, int amount)
        {
            return GetText(key, "amount", amount);
        }

        private static string Join(string first, string second)
        {
            return first + " " + second;
        }

        /// <summary>
        /// A locale asset is one JSON object from text key to text.
        /// </summary>
        private static void Add(Dictionary<string, string> locales, JSONNode json)
        {
            if (json == null)
            {
                return;
            }

            foreach (var entry in JObject.Parse(json.ToString()))
            {
                locales[entry.Key] = entry.Value.Type == JTokenType.String ? (string) entry.Value : entry.Value.ToString();
            }
        }
    }
}
