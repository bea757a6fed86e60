/*
 * Opens the assessment center's pop-ups on the shared UI layer: the notification and tour popups,
 * info modals, a start confirmation that may first ask for a form, and a reset confirmation. The
 * UI layer and the assessment modal service are both resolved lazily on first use. The
 * notification and tour popups are registered as active modals and unregistered by their Closed
 * handlers; the other modals are not registered. Confirming a start stores the chosen form on the
 * experience service, then navigates to the assessment experience.
 */
using CYDAVIK.Core.Utils.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PA.V1.UI;
using CYDAVIK.PA.V2;
using CYDAVIK.PA.V2.Notifications;
using CYDAVIK.PA.V3.Notifications;

using System;


using CYDAVIK.Assessments.V1.WebService.Payloads;

using System.Collections.Generic;
using CYDAVIK.PA.V3;
using CYDAVIK.Assessments.V1.UI;
using CYDAVIK.PA.V1;
using CYDAVIK.Core.Utils.V2;


namespace CYDAVIK.Assessments.V1
{
    public class AssessmentCenterModalService : IAssessmentCenterModalService
    {


        [Inject]
        IAssessmentServicesWrapper _servicesWrapper;

        [Inject]
        IParentAssessmentNotificationService _notificationService;
        TourPopup _tourPopup;

        ParentAssessmentNotificationPopupView _parentAssessmentNotificationPopup;

        List<AssessmentCenterWarningModalInfo> _warningModalInfos = new List<AssessmentCenterWarningModalInfo>();
        AssessmentCenterWarningModal _assessmentCenterWarningModal;

        UILayer _uiLayer;
        /// <summary>
        /// Finds the layer on first access and caches it; if Find returns null, the lookup runs
        /// again on the next access.
        /// </summary>
        public UILayer UiLayer
        {
            get
            {
                if (_uiLayer == null)
                {
                    _uiLayer = UILayer.Find();
                }
                return _uiLayer;
            }
        }


        IAssessmentModalService __assessmentModalService;
        /// <summary>
        /// Read from the services wrapper on first use instead of being injected, then cached in
        /// the double-underscore field.
        /// </summary>
        IAssessmentModalService _assessmentModalService {
            get {
                if (__assessmentModalService == null)
                {
                    __assessmentModalService = _servicesWrapper.AssessmentModalService;
                }
                return __assessmentModalService;
            }
        }
        #region API

        public void ShowNotificationPopUpView()
        {
            _parentAssessmentNotificationPopup = ParentAssessmentNotificationPopupView.Create(UiLayer);
            _parentAssessmentNotificationPopup.BuildItems(_notificationService.CurrentPayload);
            // The handler reads the field rather than a captured popup, so it unregisters
            // whichever notification popup was created last.
            _parentAssessmentNotificationPopup.Closed += NotificationPopupOnClosed;
            UiLayer.ShowModal(_parentAssessmentNotificationPopup);
            _parentAssessmentNotificationPopup.Show();
            // Registered with the same value, 10, as the tour popup; NotificationPopupOnClosed
            // removes it again.
            _assessmentModalService.AddActiveModal(_parentAssessmentNotificationPopup.gameObject, 10);
        }

        /// <summary>
        /// Subscribed when the notification popup is shown.
        /// </summary>
        void NotificationPopupOnClosed()
        {
            _assessmentModalService.RemoveActiveModal(_parentAssessmentNotificationPopup.gameObject);
        }

        public void ShowTourPopup()
        {
            // Stores 0 under the first-time key before the popup is built, so the flag is written
            // even if the tour is closed at once.
            UnityEngine.PlayerPrefs.SetInt(AssessmentCenterConstants.FIRST_TIME_KEY, 0);
            AnalyticsSender.Tour_ClickedTakeTheTourButton();
            // Like the notification popup, the Closed handler reads the _tourPopup field, so it
            // acts on the most recently created tour popup.
            _tourPopup = TourPopup.Create(UiLayer, null);
            _tourPopup.Closed += TourPopupOnClosed;
            UiLayer.ShowModal(_tourPopup);
            _tourPopup.Show();
            _assessmentModalService.AddActiveModal(_tourPopup.gameObject, 10);
        }

        void TourPopupOnClosed()
        {
            _assessmentModalService.RemoveActiveModal(_tourPopup.gameObject);
        }

        public void ShowAssessmentInfoModal(AssessmentInfoData assessmentData)
        {
            AssessmentInfoModal.AssessmentInfoParameters parameters = new AssessmentInfoModal.AssessmentInfoParameters();
            parameters.m_title = assessmentData.m_name;
            parameters.m_message = assessmentData.m_description;
            AssessmentInfoModal modal = AssessmentInfoModal.Create(UiLayer, parameters);
            UiLayer.ShowModal(modal);
            modal.Show();
        }

        public void ShowAssessmentInfoModal(string groupName, string description) {
            AssessmentInfoModal.AssessmentInfoParameters parameters = new AssessmentInfoModal.AssessmentInfoParameters();
            parameters.m_title = groupName;
            parameters.m_message = description;
            AssessmentInfoModal modal = AssessmentInfoModal.Create(UiLayer, parameters);
            UiLayer.ShowModal(modal);
            modal.Show();
        }

        public void ShowConfirmAssessmentPopup(int id)
        {
            AssessmentData assessmentData = _servicesWrapper.AssessmentDataService.GetAssessmentDataById(id);
            int[] forms = _servicesWrapper.AssessmentDataService.GetForms(id);

            // A form choice is offered only for an assessment not already at START that has forms.
            // For example, forms {2, 5} give the options "Form 2" and "Form 5". A started
            // assessment, or one with null or empty forms, gets the plain confirmation and a null
            // form.
            if(assessmentData.InstanceStatus != AssessmentInstanceStatus.START && forms != null && forms.Length > 0) {
                ShowFormSelectionPopup(id, forms);
            }
            else {
                ConfirmPopup.ConfirmPopUpParameters parameters = new ConfirmPopup.ConfirmPopUpParameters();
                parameters.m_message = assessmentData.Description;
                // The message greets the current member by first name through the format constant.
                parameters.m_message = string.Format(AssessmentCenterConstants.CONFIRM_ASSESSMENT_MESSAGE, _servicesWrapper.ProfileService.CurrentMember.m_firstname);
                parameters.m_acceptCallback = () => { OnConfirmAssessment(id); };
                ConfirmPopup modal = ConfirmPopup.Create(UiLayer, parameters);
                UiLayer.ShowModal(modal);
                modal.Show();
            }
        }

        void OnConfirmAssessment(int id) {
            OnConfirmAssessment(id, null);
        }

        /// <summary>
        /// The form is set before navigating because the experience service sends AssessmentForm
        /// with its start and restart requests.
        /// </summary>
        void OnConfirmAssessment(int id, int? form) {
            _servicesWrapper.AssessmentCenterExperienceService.AssessmentForm = form;
            _servicesWrapper.AssessmentNavigationService.NavigateToAssessmentExperience(id);
        }

        void ShowFormSelectionPopup(int id, int[] forms) {
            List<Tuple<int, string>> formsList = new List<Tuple<int, string>>();
            foreach(int formId in forms) {
                formsList.Add(new Tuple<int, string>(formId, string.Format("Form {0}", formId)));
            }
             
            SelectionPopup.SelectionPopupParameters parameters = new SelectionPopup.SelectionPopupParameters();
            parameters.m_title = "Select the form to take?";
            parameters.m_options = formsList.ToArray();
            parameters.AssessmentId = id;

            // OnConfirmAssessment is passed as the selection callback, so choosing a form leads to
            // the same set-form-then-navigate step.
            SelectionPopup modal = SelectionPopup.Create(UiLayer, parameters, OnConfirmAssessment);
            UiLayer.ShowModal(modal);
            modal.Show();
        }


        public void ShowResetAssessmentModal(int id)
        {
            ConfirmPopup.ConfirmPopUpParameters parameters = new ConfirmPopup.ConfirmPopUpParameters();
            parameters.m_message = string.Format(AssessmentCenterConstants.CONFIRM_RESET_MESSAGE, _servicesWrapper.AssessmentDataService.GetAssessmentDataById(id).Name);
            // Nothing is reset unless accept is pressed; the data service then resets the
            // assessment by id.
            parameters.m_acceptCallback = () => { _servicesWrapper.AssessmentDataService.ResetAssessment(id); };
            parameters.m_acceptText = AssessmentCenterConstants.CONFIRM_RESET_ACCEPT_TEXT;
            ConfirmPopup modal = ConfirmPopup.Create(UiLayer, parameters);
            UiLayer.ShowModal(modal);
            modal.Show();
        }

        #endregion

    }
}
