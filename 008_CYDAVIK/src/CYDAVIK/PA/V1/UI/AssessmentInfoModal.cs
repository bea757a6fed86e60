/*
 * Builds an assessment info modal from a Resources prefab, fills in its title and markup-parsed
 * message, stores the accept and cancel callbacks, and returns it hidden. The cancel button ends
 * up with two listeners: Awake adds OnCancelButton and Create adds Close to the same button, so
 * one click invokes both.
 */
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using CYDAVIK.Assessments.V1.Utils;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// Class for showing assessment modal info 
    /// </summary>
    public class AssessmentInfoModal : Modal
    {
        /// <summary>
        /// Plain settings bag handed to Create; the two callbacks are copied onto the modal's
        /// Accept and Cancel.
        /// </summary>
        public class AssessmentInfoParameters
        {
            public string m_title;
            public string m_message;
            public Action m_acceptCallback;
            public Action m_cancelCallback;
        }

        private static readonly string PREFAB_NAME = "AssessmentInfoModal";

        [SerializeField]
        protected Button m_cancelButton;

        [SerializeField]
        private TextMeshProUGUI m_messageText;

        protected override void Awake()
        {
            base.Awake();
            m_cancelButton.onClick.AddListener(OnCancelButton);
        }

        public static AssessmentInfoModal Create(UILayer uiLayer, AssessmentInfoParameters param)
        {
            GameObject popup_object = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            AssessmentInfoModal popup = popup_object.GetComponent<AssessmentInfoModal>();
            popup_object.transform.SetParent(uiLayer.modalCanvas.transform, false);

            popup.m_title.text = param.m_title;
            popup.m_messageText.text = param.m_message.ParseMarkup();
            popup.Accept = param.m_acceptCallback;
            popup.Cancel = param.m_cancelCallback;
            popup.m_cancelButton.onClick.AddListener(popup.Close);
            // Returned hidden, so the caller chooses when to display it.
            popup.Hide();
            return popup;
        }
    }
}
