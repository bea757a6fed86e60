namespace Core.Localization.LinguaFranca.Runtime
{
    /// <summary>
    /// Marks a string field or property whose value is the translation of the given key;
    /// LFHandlerComponent writes it. segment names the key group and stands for the context.
    /// </summary>
    public class TranslationAttribute : BaseTranslationAttribute
    {
        public TranslationAttribute(string key, string context = null, string pluralForm = null, string segment = null)
            : base(key, segment ?? context, pluralForm)
        {
        }
    }
}
