using CYDAVIK.MyLessons.V1.Interfaces;
using Core.Localization.LinguaFranca.Runtime;
namespace CYDAVIK.MyLessons.Sample {
	public class LocalizationService : ILocalizationService {
		/// <summary>
		/// Returns a translated string from a context localization.
		/// </summary>
		public string GetKey( string context, string key ) {
			return TranslationManager.instance.isLocalized ? 
				TranslationInterpreter.instance.GetParticularString( context, key ) : key;
		}
	}
}
