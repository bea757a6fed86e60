/*
 * Translatable text component holding a serialized TextMeshPro field tagged for Login translation
 * keys.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_Login : TextToTranslate
{
	[SerializeField]
	[TranslationKeyIsValueInInspector("Login")]
	TextMeshProUGUI text;
}
