using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// Class is a lesson name as a part of list of assigned lessons.
    /// </summary>
    public class AssignLessonConfirmLessonName : MonoBehaviour
    {
        [SerializeField]
        private Text m_label;

        /// <summary>
        /// Gets or sets the text of the lesson name label.
        /// </summary>
        public string text
        {
            get
            {
                return m_label.text;
            }
            set
            {
                m_label.text = value;
            }
        }
    }
}
