/*
 * A general confirm/cancel popup whose caller sets the title, the body text and two optional
 * callbacks. Each button runs its callback, if one is set, and then destroys the popup. The text
 * setters look up fixed child paths and re-run the translation component on them after changing
 * the text.
 */
using System;
using CYDAVIK.Analytics.V1;
using UnityEngine;
using TMPro;

namespace CYDAVIK.ParentDashboard.V1
{ 

    public class ParentSettingAllUserConfirmationPopup : MonoBehaviour
    {
	
        public Action ConfirmButtonCallback;
        public Action CancelButtonCallback;

        private const string TITLE_PATH = "Content/UIPanel/Header/Title";
        private const string CONTENT_TEXT_PATH = "Content/UIPanel/CenterPanel/VerticalPanelScrollView_ParentHomePage/Viewport/Content/UITextPanel";

        public void OnConfirmButtonClicked()
        {
            // Callbacks are optional; with none set, the button only closes the popup.
            if (ConfirmButtonCallback != null)
            {
                ConfirmButtonCallback();
            }

            // Destroy comes after the callback, so the callback runs while the popup still exists.
            Destroy(gameObject);
        }

        public void OnCancelButtonClicked()
        {
            if (CancelButtonCallback != null)
            {
                CancelButtonCallback();
            }

            Destroy(gameObject);
        }

        public void SetTitle(string title)
        {
            TextMeshProUGUI titleText = null;
            TextToTranslate_ParentDashboard titleTextToTranslate = null;

            // If the child path is absent, the call does nothing.
            if(transform.Find(TITLE_PATH) != null)
            {
                titleText = transform.Find(TITLE_PATH).GetComponent<TextMeshProUGUI>();
                titleTextToTranslate = transform.Find(TITLE_PATH).GetComponent<TextToTranslate_ParentDashboard>();
            }
                
            if (titleText != null)
            {
                titleText.text = title;
                // Refreshes the translation key from the new text and translates again; this step
                // is skipped when the object has no translation component.
                if (titleTextToTranslate != null) titleTextToTranslate.RefreshDumpKeyAndTranslate();
            }
        }

        public void SetContentText(string contentText)
        {
            TextMeshProUGUI contentTextTextMesh = null;
            TextToTranslate_ParentDashboard contentTextTextToTranslate = null;

            if (transform.Find(CONTENT_TEXT_PATH) != null)
            {
                contentTextTextMesh = transform.Find(CONTENT_TEXT_PATH).GetComponent<TextMeshProUGUI>();
                contentTextTextToTranslate = transform.Find(CONTENT_TEXT_PATH).GetComponent<TextToTranslate_ParentDashboard>();
            }

            if (contentTextTextMesh != null)
            {
                contentTextTextMesh.text = contentText;
                if (contentTextTextToTranslate != null) contentTextTextToTranslate.RefreshDumpKeyAndTranslate();
            }
        }
    }
}
