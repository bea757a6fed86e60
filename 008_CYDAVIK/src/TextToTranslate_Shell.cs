/*
 * TextToTranslate variant holding a serialized TextMeshPro field tagged with a Shell
 * translation-key attribute.
 */
using TMPro;
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;

public class TextToTranslate_Shell : TextToTranslate {
    [SerializeField]
    [TranslationKeyIsValueInInspector("Shell")]
    private TextMeshProUGUI text;
}
