/*
 * A ticket machine variant of TextToTranslate that adds a serialized TextMeshPro field tagged with
 * the "Ticket Machine" translation-key attribute.
 */
using Core.Localization.LinguaFranca.Runtime;

using TMPro;

using UnityEngine;

public class TextToTranslate_TicketMachine : Core.Localization.LinguaFranca.Runtime.TextToTranslate
{
    [SerializeField]
    [TranslationKeyIsValueInInspector("Ticket Machine")]
    private TextMeshProUGUI text;
}
