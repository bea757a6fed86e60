/*
 * Adds a TextMeshPro field tagged with the student_homepage translation-key attribute.
 */
using Core.Localization.LinguaFranca.Runtime;

public class TextToTranslate_StudentHomepage : TextToTranslate
{
    [UnityEngine.SerializeField]
    [TranslationKeyIsValueInInspector("student_homepage")]
    private TMPro.TextMeshProUGUI text;
}
