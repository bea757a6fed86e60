/*
 * Holds the parent home page heading text, with its translation key shown in the inspector.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_ParentHomepage : TextToTranslate
{
	[SerializeField, TranslationKeyIsValueInInspector("Parents Home")]
	private TextMeshProUGUI text;
}
