/*
 * TextToTranslate variant with a serialized legacy UI Text field tagged for the Basics Subpages
 * set; SubpageView calls Translate on it.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Core.Localization.LinguaFranca.Runtime;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CYDAVIK.BasicsSubpages
{
    public class SubpageLanguageText : TextToTranslate
    {
        [SerializeField]
        [TranslationKeyIsValueInInspector("Basics Subpages")]
        private Text m_title;
    }
}
