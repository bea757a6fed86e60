/*
 * Creates a confirm popup from a Resources prefab under the modal canvas and applies only the
 * settings that are given. An empty title or message keeps the prefab's text, a missing cancel
 * callback hides the cancel button, and each lesson name gets its own list row. A non-null
 * parameters object is cast to Parameters and read directly, so it is expected to be that type;
 * null skips all configuration. The popup is returned hidden.
 */
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// ConfirmPopup which lists the names of the lessons to be assigned
    /// </summary>
    public class AssignLessonConfirmPopup : ConfirmPopupWithButtons
    {
        /// <summary>
        /// Hides the base class's Parameters name and adds the lesson names to list.
        /// </summary>
        public new class Parameters : ConfirmPopupWithButtons.ConfirmPoppupWithButtonsParameters
        {
            public string[] m_lessonsNames;
        }

        public static readonly string PREFAB_NAME = "AssignLessonConfirmPopup";

        [SerializeField]
        private VerticalLayoutGroup m_lessonNamesContainer;

        [SerializeField]
        private GameObject m_lessonNamePrefab;

        public static AssignLessonConfirmPopup Create(UILayer uiLayer, object parameters)
        {
            GameObject popup_object = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            AssignLessonConfirmPopup popup = popup_object.GetComponent<AssignLessonConfirmPopup>();
            popup_object.transform.SetParent(uiLayer.modalCanvas.transform, false);

            if (parameters != null)
            {
                AssignLessonConfirmPopup.Parameters args = parameters as AssignLessonConfirmPopup.Parameters;
                if (!string.IsNullOrEmpty(args.m_title))
                {
                    popup.m_title.text = args.m_title;
                }
                if (!string.IsNullOrEmpty(args.m_message))
                {
                    popup.m_message.text = args.m_message;
                }
                if (args.m_acceptCallback != null)
                {
                    popup.Accept = args.m_acceptCallback;
                    // The accept button text changes only when an accept callback is supplied.
                    popup.m_acceptButton.SetText(args.m_acceptButtonText);
                }
                if (args.m_cancelCallback != null)
                {
                    popup.m_cancelButton.gameObject.SetActive(true);
                    popup.Cancel = args.m_cancelCallback;
                    popup.m_cancelButton.SetText(args.m_cancelButtonText);
                }
                else
                {
                    popup.m_cancelButton.gameObject.SetActive(false);
                }
                // A null or empty name array, or no row prefab, leaves the list empty.
                if (args.m_lessonsNames != null && args.m_lessonsNames.Length > 0 && popup.m_lessonNamePrefab != null)
                {
                    foreach (var lessonName in args.m_lessonsNames)
                    {
                        GameObject lessonListElement = GameObject.Instantiate(popup.m_lessonNamePrefab);
                        // Passing false keeps the row's local layout values, so the
                        // VerticalLayoutGroup positions it.
                        lessonListElement.transform.SetParent(popup.m_lessonNamesContainer.transform, false);

                        // The row prefab must carry AssignLessonConfirmLessonName for its text to
                        // be set.
                        AssignLessonConfirmLessonName lesson = lessonListElement.GetComponent<AssignLessonConfirmLessonName>();
                        lesson.text = lessonName;
                    }
                }
            }

            popup.Hide();
            return popup;
        }
    }
}
