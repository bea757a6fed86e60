/*
 * Translation component for a legacy UI Text label, tagged "Popups".
 */
using Core.Localization.LinguaFranca.Runtime;
using UnityEngine;
using UnityEngine.UI;

public class TextToTranslate_Popups_NotTMP : TextToTranslate
{
    [TranslationKeyIsValueInInspector("Popups"), SerializeField]
    Text text;
}
