/*
 * TextToTranslate subclass holding a TextMeshPro field; the landing page calls
 * RefreshDumpKeyAndTranslate on it.
 */
using Core.Localization.LinguaFranca.Runtime;
using TMPro;
using CYDAVIK.UI.V1;
using UnityEngine;

public class TextToTranslate_BasicsLandingPage : Core.Localization.LinguaFranca.Runtime.TextToTranslate
{
    [SerializeField]
    [TranslationKeyIsValueInInspector("Basics Main Landing")]
    private TextMeshProUGUI text = null;
}
