/*
 * Moves a ScrollRect to a preset normalized position one frame after SetScrollRectValue is called,
 * changing only the axes the scroll rect allows to scroll; a flag ignores further calls while one
 * wait is pending.
 */
using System.Collections;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    public class SendScrollRectToValue : MonoBehaviour
    {
        [SerializeField]
        private Vector2 m_SendToValue;

        [SerializeField]
        private UnityEngine.UI.ScrollRect m_scrollRect;

        private bool m_scrollRectCoroutineActive;

        public void SetScrollRectValue()
        {
            if (!m_scrollRectCoroutineActive)
            {
                StartCoroutine( c_SetScrollRectValue() );
            }
        }

        IEnumerator c_SetScrollRectValue()
        {
            m_scrollRectCoroutineActive = true;

            yield return 0;

            if (m_scrollRect != null)
            {
                // Starting from the current position keeps a locked axis where it is; for example
                // a vertical-only rect at (0.5, 0.2) sent to (0.3, 1) ends at (0.5, 1).
                Vector2 anchor = m_scrollRect.normalizedPosition;

                if(m_scrollRect.horizontal)
                {
                    anchor.x = m_SendToValue.x;
                }

                if(m_scrollRect.vertical)
                {
                    anchor.y = m_SendToValue.y;
                }

                m_scrollRect.normalizedPosition = anchor;
            }

            m_scrollRectCoroutineActive = false;
        }
    }

}
