/*
 * Selects the translation language at most once per component. The first SelectLanguage call
 * passes the language to the global TranslationManager with true as the second argument, and later
 * calls are ignored.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using UnityEngine;

    using CYDAVIK.Core.V1.Utils;

    public class StudentHomepageLocalization : MonoBehaviour
    {
        private bool m_isLanguageSelected;

        public void SelectLanguage(Language language)
        {
            if (!this.m_isLanguageSelected)
            {
                global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.SelectLanguage(language, true);
                this.m_isLanguageSelected = true;
            }
        }
    }
}
