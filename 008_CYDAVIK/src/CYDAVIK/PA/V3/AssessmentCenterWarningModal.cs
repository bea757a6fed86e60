/*
 * Modal that shows an assessment center warning, with its name as the title and a markup-parsed
 * message. When LockCenter is set, Create hides the close and accept buttons, and the back-button,
 * close and accept handlers do nothing, so none of these routes dismisses it. Otherwise each of
 * those routes goes through OnCancelButton. Unlike the tour popup, Closed is raised after
 * base.Close. Create returns the popup without calling Hide.
 */
using System;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Assessments.V1.Utils;
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V3
{
    public class AssessmentCenterWarningModal : Modal
    {
        public event Action Closed;

        [SerializeField]
        private Button _closeButton;

        private const string PrefabPath = "AssessmentCenterWarningModal";

        private AssessmentCenterWarningModalInfo _warningModalInfo;

        public static AssessmentCenterWarningModal Create(UILayer layer, AssessmentCenterWarningModalInfo warningModal)
        {
            var loadedPrefab = Resources.Load<GameObject>(PrefabPath);
            var popupObj = GameObject.Instantiate(loadedPrefab);
            popupObj.transform.SetParent(layer.modalCanvas.transform, false);
            var popup = popupObj.GetComponent<AssessmentCenterWarningModal>();
            // Kept so the handlers below can check LockCenter later.
            popup._warningModalInfo = warningModal;

            popup.m_title.text = warningModal.Name;
            popup.m_messagePro.text = warningModal.Message.ParseMarkup();

            popup._closeButton.onClick.AddListener(popup.OnCloseButtonClicked);
            if (warningModal.LockCenter)
            {
                popup._closeButton.gameObject.SetActive(false);
                popup.m_acceptButton.gameObject.SetActive(false);
            }

            return popup;
        }

        public override void HandleNativeBackButtonPressed()
        {
            if (!_warningModalInfo.LockCenter)
            {
                base.HandleNativeBackButtonPressed();
            }
        }

        private void OnCloseButtonClicked()
        {
            if (!_warningModalInfo.LockCenter)
            {
                OnCancelButton();
            }
        }

        /// <summary>
        /// Accept goes to OnCancelButton, the same path the close button takes.
        /// </summary>
        protected override void OnAcceptButton()
        {
            if (!_warningModalInfo.LockCenter)
            {
                OnCancelButton();
            }
        }

        public override void Close()
        {
            base.Close();

            if (Closed != null)
            {
                Closed.Invoke();
            }
        }
    }
}
