using CYDAVIK.Core.V1.Utils;
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;

/// <summary>
/// This is a helper script to be added to a scene to quickly
/// change between English and Spanish for testing.
/// </summary>
public class ToggleTranslateTest : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Pressing L switches to Espanol from English. From any other language, it switches to
	/// English.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.L))
		{
			var lang = TranslationManager.instance.currentLanguage == Language.en_US ? Language.es_US : Language.en_US;
			// Passes true as the second argument to SelectLanguage.
			TranslationManager.instance.SelectLanguage(lang, true);
		}
	}
}
