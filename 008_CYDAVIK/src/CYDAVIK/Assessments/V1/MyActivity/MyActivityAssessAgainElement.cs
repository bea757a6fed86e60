/*
 * Attaches click handlers to an optional button; if none is assigned, both methods do nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    public class MyActivityAssessAgainElement : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        public void SetupLink(UnityAction linkCallAction)
        {
            if (_button != null)
            {
                _button.onClick.AddListener(linkCallAction);
            }
        }

        /// <summary>
        /// Clears every listener on the button, including any added outside SetupLink.
        /// </summary>
        public void RemoveLinks()
        {
            if (_button != null)
            {
                _button.onClick.RemoveAllListeners();
            }
        }
    }
}
