/*
 * Puts an ImageHighlight on this object whose image sits on the Image of the first Mask found in
 * its children. OnEnable later moves that image under this object itself. When no Mask with an
 * Image exists, both highlight references stay null and the reparenting does nothing.
 * ShowHighlight only activates the counter text.
 */
using CYDAVIK.Core.Utils.V2;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
    public class ItemHighlight : MonoBehaviour
    {
        //*********************************
        //Public Members
        //*********************************
        [SerializeField]
        private Sprite m_highlightSprite;

        //*********************************
        //Private Members
        //*********************************
        private Image highlighter;
        private ImageHighlight m_highlighter;

        //*********************************
        public ImageHighlight _highlighter { get { return m_highlighter; } }

        public Text _counter;
 
        //*********************************
        void Awake()
        {
            m_highlighter = AddHighlighter(transform);
        }

        //*********************************
        void OnEnable()
        {
            // Awake runs before OnEnable, so the highlight image already exists, if any, when the
            // coroutine starts.
            StartCoroutine(SetParentHighlight(transform, highlighter != null ? highlighter.transform : null));
        }

        public void ShowHighlight()
        {
            _counter.gameObject.SetActive(true);
        }

        //*********************************
        private ImageHighlight AddHighlighter(Transform parent)
        {
            // GetComponentInChildren also checks this object itself and returns the first match
            // only.
            Mask mask = parent.GetComponentInChildren<Mask>();
            Image bgImage = null;
            if (mask != null)
            {
                bgImage = mask.GetComponent<Image>();
            }

            if (bgImage != null)
            {
                var gui = parent.gameObject.AddComponent<ImageHighlight>();
                gui.m_imageToHighlight = m_highlightSprite;
                highlighter = gui.Create(bgImage.transform.gameObject);
                return gui;
            }
            return null;
        }

        //*********************************
        private System.Collections.IEnumerator SetParentHighlight(Transform parent, Transform highlight)
        {
            // Waits for the end of the frame and then two more seconds before moving the highlight
            // under the parent.
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(2);
            if (parent != null && highlight != null)
            {
                // World position is kept, and sibling index 0 draws the highlight behind the
                // parent's other children.
                highlight.SetParent(parent, true);
                highlight.SetSiblingIndex(0);
            }
        }
    }
}
