/*
 * Modal confirmation popup, created from a Resources prefab under the UI layer's modal canvas.
 * Create fills it from a ConfirmPopUpParameters object, replacing only the values that are
 * supplied. It returns the popup hidden, so the caller has to show it. Awake routes the cancel
 * button's clicks to OnCancelButton.
 */
using UnityEngine;
using System;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Assessments.V1.UI
{
    public class ConfirmPopup : Modal
    {
        public class ConfirmPopUpParameters
        {
            public string m_title;
            public string m_message;
            public string m_acceptText;
            public Action m_acceptCallback;
            public Action m_cancelCallback;
        }

        public static readonly string PREFAB_NAME = "ConfirmPopup";

        [SerializeField]
        protected TextButton m_cancelButton;

        protected override void Awake()
        {
            base.Awake();
            m_cancelButton.onClick.AddListener(OnCancelButton);
        }


        public static ConfirmPopup Create(UILayer uiLayer, object parameters)
        {
            GameObject go = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            ConfirmPopup popup = go.GetComponent<ConfirmPopup>();
            go.transform.SetParent(uiLayer.modalCanvas.transform, false);
            // With null parameters, all text and callbacks keep their existing values.
            if (parameters != null)
            {
                ConfirmPopUpParameters successParams = parameters as ConfirmPopUpParameters;

                if (!string.IsNullOrEmpty(successParams.m_title))
                {
                    popup.m_title.text = successParams.m_title;
                }
                else
                {
                    // A missing or empty title clears the title text, whereas a missing or empty
                    // message leaves the existing message text in place.
                    popup.m_title.text = string.Empty;
                }

                if (!string.IsNullOrEmpty(successParams.m_message))
                {
                    popup.m_message.text = successParams.m_message;
                }

                if (successParams.m_acceptCallback != null)
                {
                    popup.Accept = successParams.m_acceptCallback;
                }

                if (successParams.m_cancelCallback != null)
                {
                    popup.Cancel = successParams.m_cancelCallback;
                }

                // Only null is skipped, so an empty string blanks the accept button's text.
                if (successParams.m_acceptText != null)
                {
                    popup.m_acceptButton.SetText(successParams.m_acceptText);
                }
            }

            popup.Hide();
            return popup;
        }

    }
}
