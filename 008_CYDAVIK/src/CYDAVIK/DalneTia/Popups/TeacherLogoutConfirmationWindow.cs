/*
 * A popup that asks the user to confirm a logout or a change of teacher. Showing it creates an
 * analytics helper and records a page view and a prompt event. Cancel and Close record a refusal.
 * Confirm records acceptance, shows the loading indicator and sends a "teacher_change" request.
 * The response handler updates the stored user data, rebuilds the shell and navigates to the
 * user's destination, then clears the student homepage's changing-user flag and hides the
 * indicator, whether or not the request succeeded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.WebServices.V1;
using TMPro;

namespace CYDAVIK.DalneTia.Popups
{
    public class TeacherLogoutConfirmationWindow : Window
    {
        /// <summary>
        /// Created in InitAndShowWidow, so button presses only work after the window has been shown
        /// that way.
        /// </summary>
        private TeacherLanding.TeacherLandingAnalytics m_analyticsManager;
        public const string END_SESSION_TEXT = "You are about to end your session. Are you sure you want to do this?";
        public const string LOG_OUT_TEXT = "Are you sure you want to exit the app?";
        
        /// <summary>
        /// Find the text field and set the text message.
        /// </summary>
        void Start()
        {
            // Only the first TextMeshProUGUI found in the children gets the text; if none exists
            // the label stays unchanged.
            TextMeshProUGUI label = transform.GetComponentInChildren<TextMeshProUGUI>();
            if (label != null)
            {
                // The end-session text is used every time, whatever message was passed to
                // InitAndShowWidow.
                label.text = TeacherLogoutConfirmationWindow.END_SESSION_TEXT;                
            }
        }
        
        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockerClose = true)
        {
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images , blockerClose);            
            
            // A new analytics helper is made each time the window is shown, and the prompt event
            // is sent right after the page view.
            m_analyticsManager = new TeacherLanding.TeacherLandingAnalytics();
            m_analyticsManager.SendAnalyticsChangeUserPageView();
            m_analyticsManager.SendTeacherCustomEvent(TeacherLanding.TeacherLandingAnalytics.TeacherCustomEventType.CHANGE_USER_LOGOUT_PROMPT);
        }

        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case "CancelButton":
                case "CloseButton":
                    // Cancel and Close share this case, so both record that the prompt was
                    // declined.
                    m_analyticsManager.SendAnalyticsChangeUserLogoutPrompt (false);
                    break;
                case "ConfirmButton":
                {
                    m_analyticsManager.SendAnalyticsChangeUserLogoutPrompt(true);

                    UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator (true);
                    Debug.Log ("Changing teacher: " + UserData.UserDataManager.instance.GetAccountMasterID ());
                    Dictionary<string,string> parameters = new Dictionary<string, string>();	
                    // The arguments value is a JSON array string of the master ID and an empty
                    // string, for example ["abc",""] for the ID abc.
                    parameters.Add("arguments","[" + "\"" + UserData.UserDataManager.instance.GetAccountMasterID () + "\"" + "," + "\"" + "\"" + "]");
                    // The loading indicator shown above stays up until OnUserChanged turns it off.
                    WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Models.UserDataPayload.UserDataModel>>("teacher_change", parameters, OnUserChanged);
			
                }
                    break;

                default:
                    Debug.LogError ("LogoutConfirmationWindow No command for button name = " + buttonName);
                    break;
            }

            // The base handler runs for every button, including unknown names, after the
            // case-specific work is done.
            base.OnWindowButtonPressed(buttonName);
        }
        
        /// <summary>
        /// Called with the response of the "teacher_change" request.
        /// </summary>
        private void OnUserChanged(CYDAVIKWebServicesResponse<Models.UserDataPayload.UserDataModel> p_type)
        {
            if (p_type.m_success) 
            {				
                Models.UserDataPayload.UserDataModel userData = p_type.m_payload;
                // The account comes from the payload's user info and is applied before the full
                // model, in that order.
                Models.UserDataPayload.AccountData account = p_type.m_payload.m_userInfo;
			
                UserData.UserDataManager.instance.UpdateActiveUser (account);
                UserData.UserDataManager.instance.UpdateUserDataModel (userData);
                // The shell is rebuilt before navigation, so the new destination loads against the
                // updated user data.
                Shell.Shell.instance.Regenerate ();
			
                Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC (UserData.UserDataManager.instance.GetUserGoToLocation ()));
            } 
            else 
            {
                Debug.LogError ("Change User fail");
            }

            // This runs for both success and failure, so the homepage never stays stuck in the
            // changing-user state.
            if (StudentHomepage.V1.StudentHomepageControl.instance != null)
                StudentHomepage.V1.StudentHomepageControl.instance.m_changingUser = false;
		
            UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator (false);
        }
    }
}
