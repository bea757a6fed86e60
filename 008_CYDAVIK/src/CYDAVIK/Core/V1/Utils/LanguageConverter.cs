/*
 * Translates between the Language enum, hyphenated ISO codes and the app's short codes. ISO
 * conversions rewrite the enum name, swapping underscores for hyphens, while short codes go
 * through a fixed two-way table. The string-to-string conversions pass through the enum in
 * between.
 */
using System;

namespace CYDAVIK.Core.V1.Utils
{
    public static class LanguageConverter
    {
        static TwoWayMap<Language, string> LanguageMap = new TwoWayMap<Language, string>{
            { Language.en_US, "en" },
            { Language.es_US, "es" },
            { Language.fr_FR, "fr" },
            { Language.de_DE, "de" },
            { Language.ja_JP, "ja" },
            { Language.ko_KR, "ko" },
            { Language.ru_RU, "ru" },
            { Language.zh_CN, "zhs" },
            { Language.zh_TW, "zht" }
        };

        public static string ToIsoCode(this Language language)
        {
            return language.ToString().Replace('_', '-');
        }

        public static string ToIsoCode(this string cydavikCode)
        {
            // "zhs" maps to zh_CN and returns "zh-CN".
            return cydavikCode.ToLanguageFromCydavikCode().ToIsoCode();
        }

        public static string ToCydavikCode(this Language language)
        {
            return LanguageMap.GetSecond(language);
        }

        public static string ToCydavikCode(this string isoCode)
        {
            return isoCode.ToLanguageFromIsoCode().ToCydavikCode();
        }

        public static Language ToLanguageFromIsoCode(this string isoCode)
        {
            // Rejects codes with no hyphen, such as "en", before parsing. "fr-FR" becomes "fr_FR"
            // and parses to Language.fr_FR. This Enum.Parse overload is case-sensitive, so "fr-fr"
            // fails and is reported as not defined.
            if (!isoCode.Contains("-"))
                throw new Exception("LanguageConverter: Invalid ISO language code.");

            try
            {
                Language language = (Language)Enum.Parse(typeof(Language), isoCode.Replace('-', '_'));
                return language;
            }
            catch (Exception)
            {
                throw new Exception("LanguageConverter: ISO language code not defined in app.");
            }
        }

        public static Language ToLanguageFromCydavikCode(this string cydavikCode)
        {
            return LanguageMap.GetFirst(cydavikCode);
        }
    }
}
