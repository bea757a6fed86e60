/*
 * Binds a serialized TextMeshPro label to the "My Tickets" translation key shown in the inspector.
 */
using UnityEngine;
using TMPro;
using Core.Localization.LinguaFranca;
using Core.Localization.LinguaFranca.Runtime;

public class TextToTranslate_MyTickets : TextToTranslate
{
    [SerializeField]
    [TranslationKeyIsValueInInspector("My Tickets")]
    private TextMeshProUGUI text;
}
