/*
 * TextToTranslate variant whose TextMeshPro field is tagged for SubjectPages translation keys.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_SubjectPages : TextToTranslate
{
    [SerializeField, TranslationKeyIsValueInInspector("SubjectPages")]
    TextMeshProUGUI text;
}
