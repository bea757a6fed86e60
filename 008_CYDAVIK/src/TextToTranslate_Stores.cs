/*
 * Translatable text whose TextMeshPro field carries the inspector key attribute with the "Stores"
 * argument.
 */
using TMPro;
using UnityEngine;

using Core.Localization.LinguaFranca.Runtime;

public class TextToTranslate_Stores : TextToTranslate
{
	[SerializeField, TranslationKeyIsValueInInspector("Stores")]
	private TextMeshProUGUI text;
}
