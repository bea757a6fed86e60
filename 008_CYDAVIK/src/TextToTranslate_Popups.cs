/*
 * Translation component for a TextMeshProUGUI label, tagged "Popups".
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_Popups : TextToTranslate
{
    [TranslationKeyIsValueInInspector("Popups"), SerializeField]
    TextMeshProUGUI text;
}
