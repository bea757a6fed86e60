using System;

namespace Core.Localization.LinguaFranca.Runtime
{
    /// <summary>
    /// One recorded text: uniqueKey is the lookup key (context, '\u0004', text when there is a
    /// context), name the text as it was found.
    /// </summary>
    public class LocalizationKeyInfo
    {
        public string uniqueKey;

        public string name;

        public Type type;

        public BaseTranslationAttribute attribute;

        public string context;

        public string pluralForm;

        public bool allowDuplicatedkey;

        public LocalizationKeyInfo(string uniqueKey, string name, Type type, BaseTranslationAttribute attribute, string context, string pluralForm, bool allowDuplicatedkey)
        {
            this.uniqueKey = uniqueKey;
            this.name = name;
            this.type = type;
            this.attribute = attribute;
            this.context = context;
            this.pluralForm = pluralForm;
            this.allowDuplicatedkey = allowDuplicatedkey;
        }
    }
}
