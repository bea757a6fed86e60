/*
 * A translatable-text component with a serialized TextMeshPro field, tagged with the ParentLanding
 * translation attribute.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_ParentLanding : TextToTranslate {
    [SerializeField]
    [TranslationKeyIsValueInInspector("ParentLanding")]
    private TextMeshProUGUI text;
}
