using UnityEngine;
using System;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Assessments.V1.UI
{
    /// <summary>
    /// Modal built from the "SelectionPopup" resource: one button per option; pressing one closes
    /// the popup and hands the assessment id and the option's id to the callback.
    /// </summary>
    public class SelectionPopup : Modal
    {
        public class SelectionPopupParameters
        {
            public string m_title;
            /// <summary>
            /// First is the id passed to the callback, Second the button label.
            /// </summary>
            public Tuple<int, string>[] m_options;
            public int AssessmentId;
        }

        public static readonly string PREFAB_NAME = "SelectionPopup";

        [SerializeField]
        protected TextButton m_cancelButton;

        [SerializeField]
        protected Transform m_optionContainer;

        [SerializeField]
        protected TextButton m_optionButtonPrefab;

        protected override void Awake()
        {
            base.Awake();
            m_cancelButton.onClick.AddListener(OnCancelButton);
        }

        public static SelectionPopup Create(UILayer uiLayer, SelectionPopupParameters parameters, Action<int, int?> selectCallback)
        {
            GameObject go = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            SelectionPopup popup = go.GetComponent<SelectionPopup>();
            go.transform.SetParent(uiLayer.modalCanvas.transform, false);

            popup.SetTitle(parameters.m_title ?? string.Empty);
            // The template button only serves for copies.
            popup.m_optionButtonPrefab.gameObject.SetActive(false);
            foreach (Tuple<int, string> option in parameters.m_options)
            {
                int optionId = option.First;
                TextButton button = Instantiate(popup.m_optionButtonPrefab, popup.m_optionContainer, false);
                button.gameObject.SetActive(true);
                button.SetText(option.Second);
                button.onClick.AddListener(() =>
                {
                    popup.Close();
                    if (selectCallback != null)
                    {
                        selectCallback(parameters.AssessmentId, optionId);
                    }
                });
            }

            // Returned hidden, like the other assessment popups; the caller shows it.
            popup.Hide();
            return popup;
        }
    }
}
