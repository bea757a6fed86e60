/*
 * TextToTranslate variant with a serialized TextMeshPro field tagged for the Basics Subpages set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Core.Localization.LinguaFranca.Runtime;

public class TextToTranslate_BasicsSubpages : TextToTranslate
{
    [SerializeField]
    [TranslationKeyIsValueInInspector("Basics Subpages")]
    private TextMeshProUGUI text;
}
