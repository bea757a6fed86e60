/*
 * Turns the session manager's login outcome hooks into analytics events, sends users to offline
 * content by market, and picks what happens when the action stack is empty. Every failure path
 * passes a numeric code to SendAnalyticsLoginFail, which turns it into a readable reason. Success
 * logs a preset event. All navigation goes out as commands through the Transmitter.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.AppSession.V1
{
    public class ELAAppSessionManager : AppSessionManager
    {
        public const string OFFLINE_EXPERIENCE_SCENE_NAME = "OfflineExperience_2";

        private const int GENERAL_LOGIN_ERROR = -1;
        private const int SCHOOL_MODE_ONLY = 100304;
        private const int LOGIN_CREDENTIAL_ERROR = 100000;

        /// <summary>
        /// Index 0 is the failure event and index 1 the success event. The same instances are
        /// logged every time, so their key-value data carries over between calls.
        /// </summary>
        private List<CustomAnalyticsEvent> customAnalyticsEventList = new List<CustomAnalyticsEvent>()
        {
            new CustomAnalyticsEvent("@login:fail", null, null, null, true), //index 0
            new CustomAnalyticsEvent("@login:success", null, null, null, true) //index 1
        };

        #region Error Handlers
        protected override void OnLoginFailedResponse()
        {
            SendAnalyticsLoginFail(GENERAL_LOGIN_ERROR);
        }

        protected override void OnLoginTimedOut()
        {
            // A timeout reports the same code as a failed response, so both are logged as
            // GENERAL_LOGIN_ERROR.
            SendAnalyticsLoginFail(GENERAL_LOGIN_ERROR);
        }

        protected override void OnLoginSuccess()
        {
            AnalyticsReceiver.instance.LogEvent(customAnalyticsEventList[1]);
            UnityAnalyticsHandler.LogEvent("loginSuccess", new Dictionary<string, object>());
        }

        protected override void OnLoginError(int code)
        {
             SendAnalyticsLoginFail(code);
        }

        public override void LoadOfflineContentWithRotation()
        {
            // Only the US market opens the built-in offline scene and switches the shell to
            // offline mode. Every other market asks for the offline webview instead.
            if(MarketAndLanguage.GetMarketLocation() == MarketLocation.US) 
            {
                Transmitter.instance.Send(new NavigationEventRequestedSC(OFFLINE_EXPERIENCE_SCENE_NAME));
                CYDAVIK.DalneTia.Shell.Shell.instance.SetShellToOfflineMode();
            }
            else
            {
                Transmitter.instance.Send(new LoadOfflineContentWebview());
            }
        }

        /**
         * Helper function to determine what info we'll send the analytics handler to log
         */
        private void SendAnalyticsLoginFail(int errorCode)
        {
            string errorReason = string.Empty;
            // Known codes map to fixed reasons. Any other code keeps its number, so code 42 is
            // logged as Unknown Error Code: 42.
            switch (errorCode)
            {
                case GENERAL_LOGIN_ERROR:
                    errorReason = "Server Connectivity";
                    break;
                case SCHOOL_MODE_ONLY:
                    errorReason = "Account can not be logged into with a mobile device";
                    break;
                case LOGIN_CREDENTIAL_ERROR:
                    errorReason = "Invalid email address or password";
                    break;
                default:
                    errorReason = "Unknown Error Code: " + errorCode;
                    break;
            }
            // Overwrites the reason on the shared failure event before logging it, so only the
            // latest failure's reason is attached.
            customAnalyticsEventList[0].kvp["loginFailReason"] = errorReason;
            AnalyticsReceiver.instance.LogEvent(customAnalyticsEventList[0]);
        }
        #endregion

        protected override void LoadSceneAfterLogout()
        {
            // The scene name is the fixed prefix followed by the market info string, so each
            // market gets its own logged-out home page.
            Transmitter.instance.Send(new NavigationEventRequestedSC("NonMemberHomePage" + MarketAndLanguage.GetMarketInfoString()));
        }

        public override void HandleSC(ActionStackIsEmptySC command)
        {
            // If UserDataManager has no instance, the account counts as not a teacher account, so
            // the exit message is shown.
            bool isProfilesScreen = UserDataManager.instance != null &&  UserDataManager.instance.isTeacherAccount;

			if(isProfilesScreen)
			{
				ShellOptionPanel.instance.OnChangeUserPressed();
			}
			else
			{
				ShowExitMessage();
			}
        }
    }
}
