using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.AppData;
using AppConfig = CYDAVIK.Core.V1.AppData.AppData;

namespace CYDAVIK.Core.V1.Utils
{
    /// <summary>
    /// The market and languages of this build, read from AppData's config, and the language the
    /// app shows now, read from the TranslationManager. Language strings are ISO codes such as
    /// "en-US"; the Native ones are the app's own short codes such as "zhs".
    /// </summary>
    public static class MarketAndLanguage
    {
        public static void Initialize(out MarketLocation p_location, out Language p_language)
        {
            p_location = GetMarketLocation();
            p_language = GetLanguage();
        }

        /// <summary>
        /// The US market is US; every other market is INTERNATIONAL.
        /// </summary>
        public static MarketLocation GetMarketLocation()
        {
            return AppConfig.Market == MarketInfo.US ? MarketLocation.US : MarketLocation.INTERNATIONAL;
        }

        public static MarketInfo GetMarketInfo()
        {
            return AppConfig.Market;
        }

        /// <summary>
        /// The market's name, e.g. "US" or "CN".
        /// </summary>
        public static string GetMarketInfoString()
        {
            return AppConfig.Market.ToString();
        }

        /// <summary>
        /// The market's localized language (the one the language toggle switches to).
        /// </summary>
        public static Language GetLocalizationLanguage()
        {
            return AppConfig.LocalizedLanguage;
        }

        public static string GetLocalizationLanguageString()
        {
            return GetLocalizationLanguage().ToIsoCode();
        }

        public static string GetLocalizedLanguageNative()
        {
            return GetLocalizationLanguage().ToCydavikCode();
        }

        public static string GetDefaultLanguageString()
        {
            return AppConfig.DefaultLanguage.ToIsoCode();
        }

        /// <summary>
        /// The language the student side is shown in now.
        /// </summary>
        public static Language GetLanguage()
        {
            return TranslationManager.instance.currentLanguage;
        }

        public static string GetLanguageString()
        {
            return GetLanguage().ToIsoCode();
        }

        public static string GetLanguageStringNative()
        {
            return GetLanguage().ToCydavikCode();
        }

        /// <summary>
        /// The language the parent dashboard is shown in now.
        /// </summary>
        public static Language GetParentLanguage()
        {
            return TranslationManager.instance.currentLanguage_parent_dashboard;
        }
    }
}
