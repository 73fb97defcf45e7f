/*
 * Chooses which languages the app offers: only English normally, and a wider list including
 * TextKeys when the environment is CI. The list is chosen again on every access of Languages.
 */
using System;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Core
{
    public static class SupportedLanguages
    {
        private static readonly AlsanorSystemLanguage[] languages =
        {
            AlsanorSystemLanguage.English
        };

        private static readonly AlsanorSystemLanguage[] ciLanguages =
        {
            AlsanorSystemLanguage.English,
            AlsanorSystemLanguage.Danish,
            AlsanorSystemLanguage.Dutch,
            AlsanorSystemLanguage.French,
            AlsanorSystemLanguage.German,
            AlsanorSystemLanguage.Italian,
            AlsanorSystemLanguage.Norwegian,
            AlsanorSystemLanguage.Portuguese,
            AlsanorSystemLanguage.Spanish,
            AlsanorSystemLanguage.Mexican,
            AlsanorSystemLanguage.Swedish,
            AlsanorSystemLanguage.TextKeys
        };

        /// <summary>
        /// English appears in both lists, so the default is supported in every environment.
        /// </summary>
        public const AlsanorSystemLanguage DefaultLanguage = AlsanorSystemLanguage.English;

        public static AlsanorSystemLanguage[] Languages =>
            AppEnvironment.GetCurrent() == AppEnvironment.CI
                ? ciLanguages
                : languages;

        /// <summary>
        /// Scans the current environment's list. For example, French counts as supported only under
        /// CI.
        /// </summary>
        public static bool IsSupported(AlsanorSystemLanguage language)
        {
            return Array.Exists(Languages, lang => lang == language);
        }
    }
}
