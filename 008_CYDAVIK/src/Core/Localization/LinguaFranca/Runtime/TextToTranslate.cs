using UnityEngine;

namespace Core.Localization.LinguaFranca.Runtime
{
    /// <summary>
    /// Base of the TextToTranslate_* components: their marked text field holds the source text,
    /// which a TranslationKeyInInspectorDump on the same object keeps as the key. The component
    /// follows the app language through the TranslationManager.
    /// </summary>
    public class TextToTranslate : MonoBehaviour, ITranslator
    {
        protected TranslationKeyInInspectorDump m_dump;

        /// <summary>
        /// An existing dump keeps its keys; a new one is made from the texts as they are now.
        /// </summary>
        protected virtual void Awake()
        {
            TranslationManager.instance.AddObserver(this);

            m_dump = gameObject.GetComponent<TranslationKeyInInspectorDump>();
            if (m_dump == null)
            {
                m_dump = gameObject.AddComponent<TranslationKeyInInspectorDump>();
                m_dump.MakeLocalizationKeyInInspectorDump();
            }

            Translate();
        }

        protected virtual void OnDestroy()
        {
            TranslationManager manager = TranslationManager.existingInstance;
            if (manager != null)
            {
                manager.RemoveObserver(this);
            }
        }

        /// <summary>
        /// Shows the translation while the app is localized, the source text otherwise.
        /// </summary>
        public virtual void Translate()
        {
            if (m_dump != null)
            {
                m_dump.ReplaceFieldValueToLocalizationKeys(!TranslationManager.instance.isLocalized);
            }
        }

        public virtual void TranslateBack()
        {
            if (m_dump != null)
            {
                m_dump.ReplaceFieldValueToLocalizationKeys(true);
            }
        }

        /// <summary>
        /// For text set from code: the text it holds now becomes the key, then it is translated.
        /// </summary>
        public virtual void RefreshDumpKeyAndTranslate()
        {
            if (m_dump == null)
            {
                m_dump = gameObject.GetComponent<TranslationKeyInInspectorDump>();
            }
            if (m_dump == null)
            {
                m_dump = gameObject.AddComponent<TranslationKeyInInspectorDump>();
            }
            m_dump.MakeLocalizationKeyInInspectorDump();
            Translate();
        }
    }
}
