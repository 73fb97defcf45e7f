/*
 * Keeps one static table from each AlsanorSystemLanguage value to its codes, and extension methods
 * that look languages up in it both ways. The table is filled once by the static constructor.
 * FromIsoCode scans it for a matching Iso and falls back to English with a warning. ToIsoCode and
 * ToCrowdInCode index it directly, so a language without an entry throws KeyNotFoundException.
 * ApplicationLanguage reads Unity's system language instead of the table and casts it straight to
 * the enum.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Services;
using static NLog.Log;

namespace Alsanor.Adv5.Core
{
    // ReSharper disable once InconsistentNaming
    public class AlsanorSystemLanguageCode
    {
        /// <summary>
        /// The static constructor fills this before any member of the class is first used. Enum
        /// values that it does not assign have no entry, and direct indexing with them throws.
        /// </summary>
        public static readonly Dictionary<AlsanorSystemLanguage, AlsanorSystemLanguageCode> AllLanguageCodes;

        /// <summary>
        /// FromIsoCode matches on this value, so each entry needs a distinct Iso for the reverse
        /// lookup to find its language. Region may repeat: SerboCroatian and TextKeys both use
        /// en-US.
        /// </summary>
        public string Iso { get; private set; }
        public string Region { get; private set; }
        public string Helpshift { get; private set; }
        public string Crowdin { get; private set; }

        /// <summary>
        /// When no helpshift value is given, Helpshift takes the Iso code, and Crowdin likewise
        /// takes Region. For example, Afrikaans gets Helpshift "af" and Crowdin "af-ZA". English
        /// passes crowdIn "en", so its Crowdin is "en" rather than "en-US".
        /// </summary>
        public AlsanorSystemLanguageCode(string iso, string region, string helpshift = "", string crowdIn = "")
        {
            Iso = iso;
            Region = region;
            Helpshift = !helpshift.IsNullOrEmpty() ? helpshift : iso;
            Crowdin = !crowdIn.IsNullOrEmpty() ? crowdIn : region;
        }

        /// <summary>
        /// Each assignment uses the dictionary indexer, so repeating a language key would silently
        /// overwrite the earlier entry instead of throwing.
        /// </summary>
        static AlsanorSystemLanguageCode()
        {
            AllLanguageCodes = new Dictionary<AlsanorSystemLanguage, AlsanorSystemLanguageCode>();

            AllLanguageCodes[AlsanorSystemLanguage.Afrikaans] = new AlsanorSystemLanguageCode("af", "af-ZA");
            AllLanguageCodes[AlsanorSystemLanguage.Arabic] = new AlsanorSystemLanguageCode("ar", "ar-SA");
            AllLanguageCodes[AlsanorSystemLanguage.Basque] = new AlsanorSystemLanguageCode("eu", "eu-ES");
            AllLanguageCodes[AlsanorSystemLanguage.Belarusian] = new AlsanorSystemLanguageCode("be", "be-BY");
            AllLanguageCodes[AlsanorSystemLanguage.Bulgarian] = new AlsanorSystemLanguageCode("bg", "bg-BG");
            AllLanguageCodes[AlsanorSystemLanguage.Catalan] = new AlsanorSystemLanguageCode("ca", "ca-ES");
            AllLanguageCodes[AlsanorSystemLanguage.Chinese] = new AlsanorSystemLanguageCode("zhtw", "zh-CN");
            AllLanguageCodes[AlsanorSystemLanguage.Czech] = new AlsanorSystemLanguageCode("cs", "cs-CZ");
            AllLanguageCodes[AlsanorSystemLanguage.Danish] = new AlsanorSystemLanguageCode("da", "da-DK");
            AllLanguageCodes[AlsanorSystemLanguage.Dutch] = new AlsanorSystemLanguageCode("nl", "nl-NL");
            // The named argument skips helpshift, so English's Helpshift falls back to its Iso
            // "en".
            AllLanguageCodes[AlsanorSystemLanguage.English] = new AlsanorSystemLanguageCode("en", "en-US", crowdIn: "en");
            AllLanguageCodes[AlsanorSystemLanguage.Estonian] = new AlsanorSystemLanguageCode("et", "et-EE");
            AllLanguageCodes[AlsanorSystemLanguage.Faroese] = new AlsanorSystemLanguageCode("fo", "fo-FO");
            AllLanguageCodes[AlsanorSystemLanguage.Finnish] = new AlsanorSystemLanguageCode("fi", "fi-FI");
            AllLanguageCodes[AlsanorSystemLanguage.French] = new AlsanorSystemLanguageCode("fr", "fr-FR");
            AllLanguageCodes[AlsanorSystemLanguage.German] = new AlsanorSystemLanguageCode("de", "de-DE");
            AllLanguageCodes[AlsanorSystemLanguage.Greek] = new AlsanorSystemLanguageCode("el", "el-GR");
            AllLanguageCodes[AlsanorSystemLanguage.Hebrew] = new AlsanorSystemLanguageCode("he", "he-IL");
            AllLanguageCodes[AlsanorSystemLanguage.Hungarian] = new AlsanorSystemLanguageCode("hu", "hu-HU");
            AllLanguageCodes[AlsanorSystemLanguage.Icelandic] = new AlsanorSystemLanguageCode("is", "is-IS");
            AllLanguageCodes[AlsanorSystemLanguage.Indonesian] = new AlsanorSystemLanguageCode("id", "id-ID");
            AllLanguageCodes[AlsanorSystemLanguage.Italian] = new AlsanorSystemLanguageCode("it", "it-IT");
            AllLanguageCodes[AlsanorSystemLanguage.Japanese] = new AlsanorSystemLanguageCode("jp", "ja-JP");
            AllLanguageCodes[AlsanorSystemLanguage.Korean] = new AlsanorSystemLanguageCode("kr", "ko-KR");
            AllLanguageCodes[AlsanorSystemLanguage.Latvian] = new AlsanorSystemLanguageCode("lv", "lv-LV");
            AllLanguageCodes[AlsanorSystemLanguage.Lithuanian] = new AlsanorSystemLanguageCode("lt", "lt-LT");
            AllLanguageCodes[AlsanorSystemLanguage.Norwegian] = new AlsanorSystemLanguageCode("no", "no-NO");
            AllLanguageCodes[AlsanorSystemLanguage.Polish] = new AlsanorSystemLanguageCode("pl", "pl-PL");
            AllLanguageCodes[AlsanorSystemLanguage.Portuguese] = new AlsanorSystemLanguageCode("pt", "pt-BR");
            AllLanguageCodes[AlsanorSystemLanguage.Romanian] = new AlsanorSystemLanguageCode("ro", "ro-RO");
            AllLanguageCodes[AlsanorSystemLanguage.Russian] = new AlsanorSystemLanguageCode("ru", "ru-RU");
            // With no crowdIn given, Crowdin copies Region, so this language's Crowdin code is
            // "en-US".
            AllLanguageCodes[AlsanorSystemLanguage.SerboCroatian] = new AlsanorSystemLanguageCode("sr", "en-US");
            AllLanguageCodes[AlsanorSystemLanguage.Slovak] = new AlsanorSystemLanguageCode("sk", "sk-SK");
            AllLanguageCodes[AlsanorSystemLanguage.Slovenian] = new AlsanorSystemLanguageCode("sl", "sl-SI");
            AllLanguageCodes[AlsanorSystemLanguage.Spanish] = new AlsanorSystemLanguageCode("es", "es-ES");
            AllLanguageCodes[AlsanorSystemLanguage.Mexican] = new AlsanorSystemLanguageCode("mx", "es-MX");
            AllLanguageCodes[AlsanorSystemLanguage.Swedish] = new AlsanorSystemLanguageCode("sv", "sv-SE");
            AllLanguageCodes[AlsanorSystemLanguage.Thai] = new AlsanorSystemLanguageCode("th", "th-TH");
            AllLanguageCodes[AlsanorSystemLanguage.Turkish] = new AlsanorSystemLanguageCode("tr", "tr-TR");
            AllLanguageCodes[AlsanorSystemLanguage.Ukrainian] = new AlsanorSystemLanguageCode("uk", "uk-UA");
            AllLanguageCodes[AlsanorSystemLanguage.Vietnamese] = new AlsanorSystemLanguageCode("vi", "vi-VN");
            AllLanguageCodes[AlsanorSystemLanguage.ChineseSimplified] = new AlsanorSystemLanguageCode("zhcn", "zh-CHS");
            // Like SerboCroatian, this entry gets "en-US" as both Region and Crowdin code.
            AllLanguageCodes[AlsanorSystemLanguage.TextKeys] = new AlsanorSystemLanguageCode("txtky", "en-US");
        }
    }

    public static class AlsanorSystemLanguageExtensions
    {
        /// <summary>
        /// The match is exact, case-sensitive string equality against Iso only. For example "de"
        /// finds German, but "DE" or "de-DE" find nothing and end in the English fallback.
        /// </summary>
        public static AlsanorSystemLanguage FromIsoCode(string isoCode)
        {
            try
            {
                // map to unique ISO 639 code
                KeyValuePair<AlsanorSystemLanguage, AlsanorSystemLanguageCode> number =
                    AlsanorSystemLanguageCode.AllLanguageCodes.First(kv => kv.Value.Iso == isoCode);
                // First throws InvalidOperationException when no entry matches, and the catch
                // below turns that into the fallback.
                return number.Key;
            }

            // missing localisation for iso codes
            catch
            {
                // The warning goes through the logger for LocalisationService, and English is
                // returned so callers always get a usable language.
                Logger<LocalisationService>().Warn("missing iso code {0}", isoCode);
                return AlsanorSystemLanguage.English;
            }
        }

        public static string ToIsoCode(this AlsanorSystemLanguage language)
        {
            // Throws KeyNotFoundException for a language that the static constructor did not
            // register.
            return AlsanorSystemLanguageCode.AllLanguageCodes[language].Iso;
        }

        public static string ToCrowdInCode(this AlsanorSystemLanguage language)
        {
            // Returns the Crowdin override where one was given, otherwise the Region code. English
            // gives "en", German gives "de-DE".
            return AlsanorSystemLanguageCode.AllLanguageCodes[language].Crowdin;
        }

        /// <summary>
        /// The cast is unchecked, so it relies on AlsanorSystemLanguage's numeric values matching
        /// UnityEngine.SystemLanguage's. The result may also be a language with no table entry, for
        /// which ToIsoCode would throw.
        /// </summary>
        public static AlsanorSystemLanguage ApplicationLanguage()
        {
            //early init, so we need to work with unity language
            return (AlsanorSystemLanguage)UnityEngine.Application.systemLanguage;
        }
    }
}
