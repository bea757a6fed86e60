/*
 * TextToTranslate subclass that exposes one TextMeshPro field marked with the "Keyboard"
 * translation-key attribute.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using UnityEngine;

public class TextToTranslate_Keyboard : TextToTranslate
{
    [SerializeField]
    [TranslationKeyIsValueInInspector("Keyboard")]
    private TextMeshProUGUI text;
}
