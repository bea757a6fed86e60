/*
 * Marks a TextMeshPro label for localization by attaching the key student_homepage_enterprise to
 * its serialized text field through an attribute.
 */
namespace CYDAVIK.StudentHomepage.V1.Localization
{
    using global::Core.Localization.LinguaFranca.Runtime;
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// Text to translate student homepage enterprise.
    /// </summary>
    public class TextToTranslate_StudentHomepageEnterprise : TextToTranslate
    {
        [SerializeField]
        [TranslationKeyIsValueInInspector("student_homepage_enterprise")]
        private TextMeshProUGUI text;
    }
}
