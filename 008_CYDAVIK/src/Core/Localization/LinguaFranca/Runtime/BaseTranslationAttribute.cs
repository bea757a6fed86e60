/*
 * Attribute holding a translation key, an optional context and plural form, and a duplicate-key
 * flag; by default duplicates are allowed and context and plural form are null.
 */
namespace Core.Localization.LinguaFranca.Runtime
{
	public class BaseTranslationAttribute : System.Attribute
	{
		public string key;

		public string context;

		public string pluralForm;

		public bool allowDuplicatedkey;

		public BaseTranslationAttribute(string key, string context = null, string pluralForm = null, bool allowDuplicatedkey = true)
		{
			this.key = key;
			this.context = context;
			this.pluralForm = pluralForm;
			this.allowDuplicatedkey = allowDuplicatedkey;
		}
	}
}
