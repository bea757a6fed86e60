/*
 * A TextToTranslate subclass holding a serialized TextMeshProUGUI marked with the "Activities
 * Engines" translation key attribute.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_ActivitiesEngines : TextToTranslate
{
    [TranslationKeyIsValueInInspector("Activities Engines")]
    [SerializeField]
    private TextMeshProUGUI text;
}
