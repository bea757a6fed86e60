using System.Collections.Generic;
using CYDAVIK.Core.V1.Utils;
using Newtonsoft.Json;
using UnityEngine;

namespace Core.Localization.LinguaFranca.Runtime
{
    /// <summary>
    /// Looks texts up in the translation table of the language being shown (the
    /// TranslationManager's last translation message tells which). A table is the
    /// Resources text "Localization/&lt;iso code&gt;" (e.g. Localization/es-US): a JSON object from
    /// key to translated text, where the key of a text with a context is the context, '\u0004'
    /// and the text. The default language is the language of the source texts and has no table.
    /// </summary>
    public class TranslationInterpreter
    {
        private const string TRANSLATIONS_FOLDER = "Localization/";
        private const char CONTEXT_SEPARATOR = '\u0004';

        private static TranslationInterpreter s_instance;

        private readonly Dictionary<Language, Dictionary<string, string>> m_tables = new Dictionary<Language, Dictionary<string, string>>();

        public static TranslationInterpreter instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new TranslationInterpreter();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// The text without context; null when it has no translation.
        /// </summary>
        public string LocalizeString(string p_text)
        {
            return Localize(p_text, p_text);
        }

        public string LocalizeAttribute(BaseTranslationAttribute p_attribute)
        {
            if (p_attribute == null)
            {
                return null;
            }
            return Localize(MakeKey(p_attribute.context, p_attribute.key), p_attribute.key);
        }

        /// <summary>
        /// A count other than one takes the plural form when the key has one; null when there is
        /// no key info or no translation.
        /// </summary>
        public string LocalizeKey(LocalizationKeyInfo p_keyInfo, int p_count)
        {
            if (p_keyInfo == null)
            {
                return null;
            }
            if (!string.IsNullOrEmpty(p_keyInfo.pluralForm) && p_count != 1)
            {
                return Localize(MakeKey(p_keyInfo.context, p_keyInfo.pluralForm), p_keyInfo.pluralForm);
            }
            return Localize(p_keyInfo.uniqueKey, p_keyInfo.name);
        }

        /// <summary>
        /// The text in the given context; the key itself when it has no translation.
        /// </summary>
        public string GetParticularString(string p_context, string p_key)
        {
            return Localize(MakeKey(p_context, p_key), p_key) ?? p_key;
        }

        private static string MakeKey(string p_context, string p_text)
        {
            return string.IsNullOrEmpty(p_context) ? p_text : p_context + CONTEXT_SEPARATOR + p_text;
        }

        private string Localize(string p_key, string p_sourceText)
        {
            if (p_key == null)
            {
                return null;
            }

            Language language = TranslationManager.instance.translationLanguage;
            if (language == TranslationManager.instance.defaultLanguage)
            {
                return p_sourceText;
            }

            string translation;
            return GetTable(language).TryGetValue(p_key, out translation) ? translation : null;
        }

        private Dictionary<string, string> GetTable(Language p_language)
        {
            Dictionary<string, string> table;
            if (m_tables.TryGetValue(p_language, out table))
            {
                return table;
            }

            TextAsset asset = Resources.Load<TextAsset>(TRANSLATIONS_FOLDER + p_language.ToIsoCode());
            if (asset != null)
            {
                table = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            }
            if (table == null)
            {
                Debug.LogWarning("TranslationInterpreter: no translations for " + p_language);
                table = new Dictionary<string, string>();
            }
            m_tables.Add(p_language, table);
            return table;
        }
    }
}
