using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

/// <summary>
/// Translates the text of the my stats page.
/// </summary>
public class TextToTranslate_MyStats : TextToTranslate
{
	/// <summary>
	/// Key shown in the Inspector is the literal My Stats text.
	/// </summary>
	[SerializeField, TranslationKeyIsValueInInspector("My Stats", null, true)] private TextMeshProUGUI text;
}
