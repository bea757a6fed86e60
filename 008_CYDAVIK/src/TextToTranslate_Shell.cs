using TMPro;
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.DalneTia.Extensions;

public class TextToTranslate_Shell : TextToTranslate {
    [SerializeField]
    [TranslationKeyIsValueInInspector("Shell")]
    private TextMeshProUGUI text;
}
