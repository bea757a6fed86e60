/*
 * Wraps a UI Button with a label, so callers can set its text and reach its click event through
 * one component. TextButton fills a missing Button from its own object and missing legacy Text or
 * TextMeshPro labels from its children; SetText then writes to each label it has.
 * TextMeshProButton replaces that setup with a single TextMeshPro label and accepts SetText only
 * once that label was found.
 */
using TMPro;
using UnityEngine;

namespace CYDAVIK.Core.V1.UI
{
    public class TextButton : MonoBehaviour
    {
         [SerializeField] protected UnityEngine.UI.Button m_baseButton;
         [SerializeField] UnityEngine.UI.Text m_text;
         [SerializeField] TextMeshProUGUI m_textPro;

         protected bool m_initialized;

         /// <summary>
         /// Reads and writes pass straight to the Button, so m_baseButton must be set, in the
         /// inspector or by Awake, before use.
         /// </summary>
         public UnityEngine.UI.Button.ButtonClickedEvent onClick
         {
             get
             {
                 return m_baseButton.onClick;
             }
             set
             {
                 m_baseButton.onClick = value;
             }
         }

         public UnityEngine.UI.Button baseButton
         {
             get
             {
                 return m_baseButton;
             }
             set
             {
                 m_baseButton = value;
             }
         }

        protected virtual void Awake()
        {
            if (m_baseButton == null)
            {
                m_baseButton = GetComponent<UnityEngine.UI.Button>();
            }

            if (m_text == null) //checks it first to prevent unnecessary searches
            {
                m_text = gameObject.GetComponentInChildren<UnityEngine.UI.Text>();
            }

            if (m_textPro == null) //checks it first to prevent unnecessary searches
            {
                m_textPro = gameObject.GetComponentInChildren<TextMeshProUGUI>();
            }

            if (m_textPro == null && m_text == null)
            {
                Debug.LogWarning("No Text or TextMeshProUGUI component found as a child of this button!");
            }
        }

         // Set Text method is Virtual since the subclasses may have a different behavior on setting text
         public virtual void SetText(string text)
         {
             if (m_text != null)
             {
                m_text.text = text;
             }
             if (m_textPro != null)
             {
                 m_textPro.text = text;
             }
         }
    }

    public class TextMeshProButton : TextButton
    {
        [UnityEngine.Serialization.FormerlySerializedAsAttribute("m_textPro")] [SerializeField] TextMeshProUGUI m_textProTMP;

        /// <summary>
        /// Does not call the base Awake, so the base class's Text and TextMeshPro fields are not
        /// searched for here; only the Button and m_textProTMP are filled.
        /// </summary>
        protected override void Awake()
        {
            if (m_baseButton == null)
            {
                m_baseButton = GetComponent<UnityEngine.UI.Button>();
            }

            if (m_textProTMP == null) //checks it first to prevent unnecessary searches
            {
                m_textProTMP = gameObject.GetComponentInChildren<TextMeshProUGUI>();
                if (m_textProTMP == null)
                {
                    Debug.LogWarning("ERROR: TMPro.TextMeshProUGUI component found as a child of this button!");
                    return;
                }
            }

            // Reached only when a TextMeshPro label exists, from the inspector or from the child
            // search; SetText depends on this flag.
            m_initialized = true;
        }

        // Set Text method is Virtual since the subclasses may have a different behavior on setting text
        public override void SetText(string text)
        {
            if (!m_initialized)
            {
                return;
            }

            m_textProTMP.text = text;
            // Rebuilds the text mesh at once, so size and geometry read in this frame reflect the
            // new text.
            m_textProTMP.ForceMeshUpdate();
        }
    }
}
