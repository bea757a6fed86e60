/*
 * Receives JSON calls from the page shown in the app's webview and turns them into Transmitter
 * commands for login, session restore, navigation, in-app purchases, user switching and popups.
 * Each public entry point deserializes its JSON string into one of the private payload classes at
 * the end of the class, then sends one or more commands. Replies come back through the three
 * HandleSC listeners registered in Awake. Two flags decide whether a validated session should
 * navigate and show the shell; ValidateLogin, the login coroutine, OnChangeUser and the
 * ValidatedSessionSC handler all share them. That handler acts only after one of those paths has
 * set a flag, and it resets both flags once it has acted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.Synapse.V1;


namespace CYDAVIK.DalneTia.Webview.Components
{
    public class UnityWebviewAppCallsAccount : MonoBehaviour
    {
        #region Constants
        public const string CONTENT_HASH_PLAYER_PREFS = "content_hash_player_pref";
        public const string TOKEN_PLAYER_PREFS = "token_player_pref";
        /// <summary>
        /// Endpoint name that ChangeUser passes to the web services wrapper.
        /// </summary>
        const string CHANGE_USER_ENDPOINT = "user_change";
        #endregion

        #region Private Variables
        /// <summary>
        /// Set when a login or validation request wants the next validated session to navigate and
        /// show the shell; the ValidatedSessionSC handler clears it after acting.
        /// </summary>
        private bool m_validateLoginAndLoadScene;
		/// <summary>
		/// Starts true, so validated sessions are ignored by default. OnChangeUser clears it so the
		/// session restored for the new user is acted on, and the handler then sets it back to
		/// true.
		/// </summary>
		private bool m_isLibraryStarted = true;
        #endregion

        #region Unity Functions
        /// <summary>
        /// Registers the three HandleSC overloads; OnDestroy removes the same three, so the two
        /// lists must change together.
        /// </summary>
        protected virtual void Awake()
        {
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.AddListener<CYDAVIK.Core.Synapse.V1.ValidatedSessionSC>(HandleSC);
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.AddListener<CYDAVIK.Core.Synapse.V1.IAPRestoreSucceedSC>(HandleSC);
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.AddListener<CYDAVIK.Core.Synapse.V1.IAPRestoreFailedSC>(HandleSC);
        }

        protected virtual void OnDestroy()
        {
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.RemoveListener<CYDAVIK.Core.Synapse.V1.ValidatedSessionSC>(HandleSC);
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.RemoveListener<CYDAVIK.Core.Synapse.V1.IAPRestoreSucceedSC>(HandleSC);
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.RemoveListener<CYDAVIK.Core.Synapse.V1.IAPRestoreFailedSC>(HandleSC);
        }
        #endregion
        
        /// <summary>
        /// Logs in using the account data from the web form.
        /// </summary>
        public void SubscriptionLogin(string jsonUnityCall)
        {
            Debug.Log("UnityWebviewAppCallsAccount: Subscription Login called.");
            
            // The credentials come from the emailAddress and password keys of the login payload.
            login ui = Newtonsoft.Json.JsonConvert.DeserializeObject<login>(jsonUnityCall);
            CallLogin(ui.emailAddress, ui.password);
        }

        public void CallLogin(string inEmail, string inPassword)
        {
            Debug.Log("UnityWebviewAppCallsAccount: CallLogin.");

            // With stored session data the credentials are not sent at all. The saved session is
            // restored instead, and the flag set in the coroutine makes the validated result
            // navigate onward.
            if(CYDAVIK.AppSession.V1.AppSessionManager.instance.HasSessionDataInPlayerPrefs() == true)
            {
                Debug.Log("UnityWebviewAppCallsAccount: User is already logged in. No need to login again.");
                StartCoroutine(SubscriptionLoginCR());
            }
            else
            {
                Debug.Log("UnityWebviewAppCallsAccount: Calling Login SC.");
                Transmitter.instance.Send(new CYDAVIK.AppSession.V1.CallLoginSC(inEmail, inPassword));
            }
        }

        /// <summary>
        /// Requests landscape orientation and waits one frame. It then marks the next validated
        /// session to navigate before asking for the restore, so the handler sees the flag even if
        /// the restore answers at once.
        /// </summary>
        private IEnumerator SubscriptionLoginCR()
        {
            CYDAVIK.Core.V1.Settings.OrientationManager.Instance.SetOrientationToLandscapeOnly();
            yield return null;

            m_validateLoginAndLoadScene = true;
            Transmitter.instance.Send(new CYDAVIK.AppSession.V1.RestoreSessionSC());
        }

        /// <summary>
        /// Navigates to the requested location.
        /// </summary>
        public void GoTo(string jsonUnityCall)
        {
            goTo ui = Newtonsoft.Json.JsonConvert.DeserializeObject<goTo>(jsonUnityCall);

            Debug.Log("UnityWebviewAppCallsAccount: GoTo called.");
            // goToMembership sends a native back command and leaves the popup open. Every other
            // type, including unknown ones, closes the popup, and only the dashboard and support
            // types then navigate.
            switch (ui.type)
            {
                case "goToMembership":
                {
                    Transmitter.instance.Send(new NativeBackButtonPressedSC());
                    break;
                }

                case "goToDashboard":
                {
                    UnityWebviewController.instance.CloseWebviewPopup();
                    Transmitter.instance.Send(new NavigationEventRequestedSC("ParentDashHome"));
                    break;
                }
                  
                case "goToCustomerSupport":
                {
                    UnityWebviewController.instance.CloseWebviewPopup();
                    Transmitter.instance.Send(new NavigationEventRequestedSC("ParentCustomerSupport"));
                    break;
                }
                    
                default:
                {
                    UnityWebviewController.instance.CloseWebviewPopup();
                    break;
                }
            }
        }
            

        /// <summary>
        /// Validate Login
        /// </summary>
        public void ValidateLogin(string jsonUnityCall)
        {
            validateLogin ui = Newtonsoft.Json.JsonConvert.DeserializeObject<validateLogin>(jsonUnityCall);
            
            Debug.Log("UnityWebviewAppCallsAccount: Validate Login called.");
            // Restores only when session data exists. With isGoTo true, the resulting validated
            // session navigates; with false, the ValidatedSessionSC handler ignores it unless a
            // user switch is pending.
            if (AppSession.V1.AppSessionManager.instance.HasSessionDataInPlayerPrefs() == true)
            {
                if(ui.m_isGoto == true)
                {
                    m_validateLoginAndLoadScene = true;
                }
                Transmitter.instance.Send(new CYDAVIK.AppSession.V1.RestoreSessionSC());
            }
            else
            { 
                Debug.LogError("UnityWebviewAppCallsAccount: Parameters were not saved. Do something else here...");
                // Without stored session data the page is sent to the login page instead.
                Transmitter.instance.Send(new NavigationEventRequestedSC("LoginPage"));
            }
        }

        /// <summary>
        /// On success, sends navigation to the location from the response payload; on failure it
        /// only logs.
        /// </summary>
        private void OnValidateComplete(CYDAVIK.AppSession.V1.SessionValidationResponse response)
        {
            if (response.success == true)
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC(response.userDataPayload.GetGoTo()));
            }
            else
            {
                Debug.LogError("Validation Error");
            }
        }

        /// <summary>
        /// Sends a logout request.
        /// </summary>
        public void Logout()
        {
            Transmitter.instance.Send(new CYDAVIK.AppSession.V1.LogoutSC());
        }

        /// <summary>
        /// Sets the User Tickets.
        /// </summary>
        public void SetUserTickets(string jsonUnityCall)
        {
            setUserTickets ui = Newtonsoft.Json.JsonConvert.DeserializeObject<setUserTickets>(jsonUnityCall);
            
            int intVal;
            // Ignores a null payload, an empty value and anything Int32.TryParse rejects. "250"
            // sets 250 points, while "12a" or "99999999999" (beyond the Int32 range) changes
            // nothing.
            if (ui != null && !string.IsNullOrEmpty(ui.numberOfTickets) && Int32.TryParse(ui.numberOfTickets, out intVal))
            {
                CYDAVIK.DalneTia.UserData.UserDataManager.instance.SetPoints(intVal);
            }
        }
            
        /// <summary>
        /// Restores the current session.
        /// </summary>
        public void RefreshUserInfo()
        {
            Transmitter.instance.Send(new CYDAVIK.AppSession.V1.RestoreSessionSC());
        }

        /// <summary>
        /// Requests an In-App Purchase.
        /// </summary>
        public void InAppPurchase(string jsonUnityCall)
        {
            // The spinner is shown before parsing and is not hidden by this method.
            CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
            inAppPurchase ui = Newtonsoft.Json.JsonConvert.DeserializeObject<inAppPurchase>(jsonUnityCall);
            
            // Stores the member id on the controller, then flushes PlayerPrefs to disk before the
            // purchase command is sent.
            UnityWebviewController.instance.iap_memberId = ui.userId;
            PlayerPrefs.Save();

            Transmitter.instance.Send(new CYDAVIK.Core.Synapse.V1.IAPPurchaseSC(ui.productId));
        }

        /// <summary>
        /// Restores previous In-App Purchases.
        /// </summary>
        public void RestoreTransactions(string jsonUnityCall)
        {
            restoreTransactions ui = Newtonsoft.Json.JsonConvert.DeserializeObject<restoreTransactions>(jsonUnityCall);
            
            // Names that fail IsCallbackName are sent as null. The restore result handlers below
            // run JavaScript only when their command holds a non-empty callback, and otherwise log
            // an error.
            string successCallback = IsCallbackName(ui.successCallback) ? ui.successCallback : null;
            string failureCallback = IsCallbackName(ui.failureCallback) ? ui.failureCallback : null;

            Transmitter.instance.Send(new CYDAVIK.Core.Synapse.V1.IAPRestorePurchasesSC(successCallback, failureCallback));
        }

        /// <summary>
        /// Accepts only dotted JavaScript identifier paths: "onRestore" and "app.onRestore" pass,
        /// while "a()", "1x", "a..b", null and empty fail.
        /// </summary>
        private static bool IsCallbackName(string name)
        {
            return string.IsNullOrEmpty(name) == false
                && Regex.IsMatch(name, @"^[A-Za-z_$][A-Za-z0-9_$]*(\.[A-Za-z_$][A-Za-z0-9_$]*)*$");
        }

        #region AvatarMaker
        /// <summary>
        /// Avatar libraries. Sends a request to web to change the user.
        /// </summary>
        public void ChangeUser(string jsonUnityCall)
        {
			changeUser ui = Newtonsoft.Json.JsonConvert.DeserializeObject<changeUser>(jsonUnityCall);

            string loc_newUserId = ui.newUserId;

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The endpoint receives a JSON array of two strings, with the id first and an empty
            // second entry. Id "42" gives ["42",""], and a missing id gives ["",""].
            parameters.Add("arguments", Newtonsoft.Json.JsonConvert.SerializeObject(new string[] { loc_newUserId ?? string.Empty, string.Empty }));

            Debug.LogFormat("Change User switching to a new user: {0}",  loc_newUserId);

            // The response is parsed as a user data model and handed to OnChangeUser.
            CYDAVIK.WebServices.V1.WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<CYDAVIK.DalneTia.Models.UserDataPayload.UserDataModel>>
            (CHANGE_USER_ENDPOINT, parameters, OnChangeUser);
        }

        /// <summary>
        /// Callback for the Change User request.
        /// Displays success or failure.
        /// </summary>
        private void OnChangeUser(CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<CYDAVIK.DalneTia.Models.UserDataPayload.UserDataModel> p_type)
        {
            // On success, the user data model is replaced, a session restore is requested, and the
            // library flag is cleared so the next ValidatedSessionSC navigates. On failure nothing
            // changes except a log entry.
            if (p_type.m_success == true)
            {
                CYDAVIK.DalneTia.UserData.UserDataManager.instance.UpdateUserDataModel(p_type.m_payload);
                
                Transmitter.instance.Send(new CYDAVIK.AppSession.V1.RestoreSessionSC());
                
                m_isLibraryStarted = false;
            }
            else
            {
                Debug.LogError("Change User fail");
            }
        }

        private void SetScreenOrientation()
        {
            CYDAVIK.Core.V1.Settings.OrientationManager.Instance.SetOrientationToLandscapeOnly();
        }

        /// <summary>
        /// Navigates to the user's stored go-to location and shows the shell, then resets both
        /// flags. Later validated sessions are ignored until an isGoTo validation, a stored-session
        /// login or another successful user change sets a flag again.
        /// </summary>
        public void HandleSC(CYDAVIK.Core.Synapse.V1.ValidatedSessionSC commend)
        {
            //--> We're persisting the previous values until the next session, there for,
            //      when we access this library we don't want to pick up that previous
            //      values until a new login is thrown.
			if(m_isLibraryStarted == true && m_validateLoginAndLoadScene == false)
			{
				return;
			}

            Transmitter.instance.Send(new NavigationEventRequestedSC(CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetUserGoToLocation()));
            
            Transmitter.instance.Send(new ChangeShellPanelSC(true));
            
            m_isLibraryStarted = true;
            
            m_validateLoginAndLoadScene = false;
        }
        #endregion

        #region Transmitter Handlers
        public void HandleSC(CYDAVIK.Core.Synapse.V1.IAPRestoreSucceedSC command)
        {
            if(string.IsNullOrEmpty(command.m_succeedCallback) == false)
            {
                // GetJSCall builds the script from the command; it runs only when a success
                // callback name is present.
                string js_call = command.GetJSCall();
                Debug.LogFormat("js call: {0}", js_call);
                UnityWebviewController.instance.m_Webview.EvaluatingJavaScript(js_call);
            }

            else
            {
                Debug.LogError("Cannot evaluate restore purchase JS call, the succeedCallback is null or empty");
            }
        }

        /// <summary>
        /// Mirrors the success handler, but keyed on the failure callback.
        /// </summary>
        public void HandleSC(CYDAVIK.Core.Synapse.V1.IAPRestoreFailedSC command)
        {
            if(string.IsNullOrEmpty(command.m_failureCallback) == false)
            {
                string js_call = command.GetJSCall();
                Debug.LogFormat("js call: {0}", js_call);
                UnityWebviewController.instance.m_Webview.EvaluatingJavaScript(js_call);
            }
            else
            {
                Debug.LogError("Cannot evaluate restore purchase JS call, the failureCallback is null or empty");
            }
        }
        #endregion


        #region Library Login

        /// <summary>
        /// This allows us to exit out of the web wrapper in some circumstances
        /// </summary>
        public void LibraryLogin(string jsonUnityCall)
        {

            libraryLogin ui = Newtonsoft.Json.JsonConvert.DeserializeObject<libraryLogin>(jsonUnityCall);
            // Only the "type" value libraryLogin acts; any other type is silently ignored.
            switch (ui.popupType)
            {
                case "libraryLogin":
                    Transmitter.instance.Send(new OpenLibraryLoginSC(WindowsManager.instance));
                    break;
            }

        }
        #endregion

        #region Open Popup

        public void OpenPopup(string jsonUnityCall)
        {

            genericPopup ui = Newtonsoft.Json.JsonConvert.DeserializeObject<genericPopup>(jsonUnityCall);
            // feedback passes the data string as the popup's single argument. libraryLogin opens
            // the library login, as LibraryLogin does. Any other type is forwarded by name as a
            // generic popup request.
            switch (ui.popupType)
            {
                case "feedback":
                    Transmitter.instance.Send(new ShowMessageSC("Popup_Feedback", typeof(CYDAVIK.DalneTia.Popups.FeedbackPopup), new List<object>() { ui.args },false));
                    break;
                case "libraryLogin":
                    Transmitter.instance.Send(new OpenLibraryLoginSC(WindowsManager.instance));
                    break;
                default:
                    Transmitter.instance.Send(new CYDAVIK.DalneTia.Popups.OpenPopupSC(ui.popupType));
                    break;

            }

        }



        #endregion

        /// <summary>
        /// Ignores its payload and only logs an error.
        /// </summary>
        public void OpenTimerPopup(string jsonUnityCall)
        {
            Debug.LogError("This feature is only supported on CN.");
        }

        #region JSON classes
        /// <summary>
        /// Payload shapes for the JSON sent by the page. Each JsonProperty gives the JSON key,
        /// which can differ from the field name, as with isGoTo for m_isGoto or type for popupType.
        /// </summary>
        private class updateUserSettings : SiteToUnityCall
        {               
            [Newtonsoft.Json.JsonProperty("userId")]
            public string userId;
            
            [Newtonsoft.Json.JsonProperty("property")]
            public int property;
            
            [Newtonsoft.Json.JsonProperty("value")]
            public string value;
        }
        
        private class setUserTickets : SiteToUnityCall
        {               
            [Newtonsoft.Json.JsonProperty("numberOfTickets")]
            public string numberOfTickets;
        }
        
        private class inAppPurchase : SiteToUnityCall
        {               
            [Newtonsoft.Json.JsonProperty("productId")]
            public string productId;
            
            [Newtonsoft.Json.JsonProperty("userId")]
            public string userId;

            [Newtonsoft.Json.JsonProperty("additionalInfo")]
            public string additionalInfo;
        }
        
        private class login : SiteToUnityCall
        {               
            [Newtonsoft.Json.JsonProperty("emailAddress")]
            public string emailAddress;
            
            [Newtonsoft.Json.JsonProperty("password")]
            public string password;
        }
        
        private class logout : SiteToUnityCall
        {               
        }
        
        private class validateLogin : SiteToUnityCall
        {
            /// <summary>
            /// A missing isGoTo key leaves the field at its default of false.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("isGoTo")]
            public bool m_isGoto;
        }
        
        private class goTo : SiteToUnityCall
        {               
            [Newtonsoft.Json.JsonProperty("type")]
            public string type;
            
            [Newtonsoft.Json.JsonProperty("keepHistory")]
            public bool keepHistory;
        }
        
        private class changeUser : SiteToUnityCall
        {               
            [Newtonsoft.Json.JsonProperty("newUserId")]
            public string newUserId;
        }
        
        private class libraryLogin : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("type")]
            public string popupType;
        }
        
        private class genericPopup : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("type")]
            public string popupType;
            
            [Newtonsoft.Json.JsonProperty("data")]
            public string args;
        }
        
        private class timerPopup : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("type")]
            public string popupType;
            
            [Newtonsoft.Json.JsonProperty("popup")]
            public string popupName;
        }
        
        private class refreshUserInfo : SiteToUnityCall
        {
        }
        
        private class forgotPassword : SiteToUnityCall
        {
        }
        
        private class finishTransaction : SiteToUnityCall
        {
        }
        
        private class becomeAMember : SiteToUnityCall
        {
        }
        
        private class restoreTransactions : SiteToUnityCall
        {
            [Newtonsoft.Json.JsonProperty("failureCallback")]
            public string failureCallback;
            
            [Newtonsoft.Json.JsonProperty("successCallback")]
            public string successCallback;
        }
        #endregion
    }
}
