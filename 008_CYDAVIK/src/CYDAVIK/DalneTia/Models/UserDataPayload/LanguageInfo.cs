/*
 * Language settings nested in account JSON: the user's language and the list of languages on
 * offer.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Models.UserDataPayload
{
	// Language Info Payload
	public class LanguageInfo
	{
		[JsonProperty("user_language")]
		public string m_userLang;
		[JsonProperty("available_languages")]
		public string[] m_availableLanguages;
	}
}
