/*
 * Subclasses TextToTranslate, adding a serialized TextMeshProUGUI field tagged for "classroom"
 * translation keys.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_Classroom : TextToTranslate
{
    [SerializeField, Core.Localization.LinguaFranca.Runtime.TranslationKeyIsValueInInspector("classroom", null, true)]
	private TextMeshProUGUI text = null;
}
