/*
 * Confirmation popup that asks the server to switch the session to the account-master user. Every
 * button press first sends a ClearingCommand for ShowMessageSC. Confirming then posts the
 * user_change request and closes the window. The response handler updates the stored user data,
 * regenerates the shell, navigates to the user's go-to location and clears the homepage's
 * changing-user flag.
 */
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Popups
{
    public class StartNewSessionConfirmationWindow : Window
    {
        const string CHANGE_USER_ENDPOINT = "user_change";
        public StartNewSessionConfirmationWindow()
        {
        }
        #region Buttons
        public override void OnWindowButtonPressed(string buttonName)
        {
            // Runs before the switch, so the clear is sent for every button, including unknown
            // ones.
            ForceClearFromActionStack();

            switch (buttonName)
            {
                case "CancelButton":
                case "CloseButton":
                    break;
                case "ConfirmButton":
                    ChangeUser();
                    CloseWindow();
                    break;
                default:
                    Debug.LogError("LogoutConfirmationWindow No command for button name = " + buttonName);
                    break;
            }
            base.OnWindowButtonPressed(buttonName);
        }

        public void ChangeUser(string szPassword = "")
        {
            string accountMasterId = UserDataManager.instance.GetAccountMasterID();
            string pin = szPassword;


            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Builds a two-element array string of quoted values; with master ID 42 and an empty
            // PIN the argument is ["42",""].
            parameters.Add("arguments", "[" + '"' + accountMasterId + '"' + "," + '"' + pin + '"' + "]");

            // No request is made when the current user already is the master account, and the
            // changing-user flag below is set either way.
            if (UserDataManager.instance.GetCurrentUser().m_id != accountMasterId)
            {
                WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(CHANGE_USER_ENDPOINT, parameters, OnChangeUser, null, null, (int)WebServicesRequestMethod.POST);
            }

            StudentHomepageControl.instance.m_changingUser = true;

        }

        /// <summary>
        /// change user from parent to child's account.
        /// </summary>

        private void OnChangeUser(CYDAVIKWebServicesResponse<UserDataModel> p_type)
        {
            Debug.LogWarning("-------OnChangeUser (CYDAVIKWebServicesResponse<UserDataModel> p_type)");
            // Called before the success check, so it also runs on failed responses.
            LastSessionControl.instance.ChangeUser();

            if (p_type.m_success)
            {
                if (p_type.m_payload != null && p_type.m_payload.m_userInfo != null)
                {
                    UserDataManager.instance.UpdateUserDataModel(p_type.m_payload);
                    Shell.Shell.instance.Regenerate();
                }
                else
                {
                    Debug.LogError("Change user fail payload is null");
                }
            }
            else
            {
                Debug.LogError("Change User fail");
            }
            // Navigation is requested whether or not the switch succeeded, using whatever go-to
            // location the user data holds at this point.
            Core.Synapse.V1.Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(UserDataManager.instance.GetUserGoToLocation()));

            // Uses Unity object truthiness, so the flag is cleared only when the homepage
            // controller instance still exists.
            if (StudentHomepageControl.instance)
            {
                StudentHomepageControl.instance.m_changingUser = false;
            }


        }

        private void ForceClearFromActionStack()
        {
            ClearingCommand clearing = new ClearingCommand(typeof(ShowMessageSC));
            Core.Synapse.V1.Transmitter.instance.Send<ClearingCommand>(clearing);
        }


        #endregion

    }
}
