/*
 * Adds extension methods on WindowsManager that open the app's popups by broadcasting a
 * ShowMessageSC through the Transmitter. Each message names a prefab, the window class that drives
 * it and, where needed, an argument list for that window. Some openers first decide whether a
 * popup is needed at all: the password opener may forward its command directly, the offline opener
 * loads offline content in one market, and the rate opener prefers the native review request. Age
 * gates pick a portrait prefab from the screen shape, and the developer-page opener chains an age
 * gate to a store-specific link.
 */
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.Synapse.V1;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Popups
{

    public static class WindowsManagerExtensions
    {
        // Methods
        public static void OpenChangeUserPopup(this WindowsManager wndManager)
        {
            // Sends only the prefab name and window type, the simplest form of the show message
            // used in this class.
            Transmitter.instance.Send(new ShowMessageSC("Popup_ChangeUser_Generic", typeof(ChangeUserPopup)));
        }

        /// <summary>
        /// The password popup receives the command and the password type as its argument list, in
        /// that order. For a master account with validation not forced, no popup appears and the
        /// command is sent straight away.
        /// </summary>
        public static void OpenPasswordPopup(this WindowsManager wndManager, SynapseCommand commandToSendAfterModal, RequiredPasswordType type, bool forcePasswordValidation = false)
        {
            List<object> list = new List<object> {
                commandToSendAfterModal,
                type
            };
            if (!ValidateMasterAccount() || forcePasswordValidation)
            {
                Transmitter.instance.Send(new ShowMessageSC("Password_PopUp_Loader", typeof(PasswordPopUpWindow), list));
            }
            else if (commandToSendAfterModal is NavigationEventRequestedSC)
            {
                // Navigation commands are sent with an extra AUTH_PASSWORD_MODAL parameter; every
                // other command type is sent unchanged.
                NavigationEventRequestedSC sc = commandToSendAfterModal as NavigationEventRequestedSC;
                if (sc.m_parameters == null)
                {
                    sc.m_parameters = new Dictionary<string, string>();
                }
                // This changes the caller's own command object, creating the parameter map if it
                // had none; true.ToString() gives "True".
                sc.m_parameters["AUTH_PASSWORD_MODAL"] = true.ToString();
                Transmitter.instance.Send(sc);
            }
            else
            {
                Transmitter.instance.Send(commandToSendAfterModal);
            }
        }

        private static bool ValidateMasterAccount()
        {
            return UserDataManager.instance.IsMasterAccount() ? true : false;
        }

        public static void OpenEndSessionConfirmation(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_EndSessionConfirmation", typeof(EndSessionConfirmationWindow)));
        }

        public static void OpenLogoutConfirmation(this WindowsManager wndManager)
        {
            // Uses the longer constructor so ignoreShellOffsetX can be set. The teacher variant
            // below leaves that flag unset and uses the end-session prefab.
            ShowMessageSC message = new ShowMessageSC("Popup", "LogoutConfirmation", "Popup_LogoutConfirmation", null, null, null, typeof(LogoutConfirmationWindow), false);
            message.ignoreShellOffsetX = true;
            Transmitter.instance.Send(message);
        }

        public static void OpenTeacherLogoutConfirmation(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup", "LogoutConfirmation", "Popup_EndSessionConfirmation", null, null, null, typeof(TeacherLogoutConfirmationWindow), false));
        }

        public static void OpenForgotPassword(this WindowsManager wndManager)
        {
            string prefabName = "LoginPopup_ForgotPassword";
            Transmitter.instance.Send(new ShowMessageSC(prefabName, typeof(ForgotPasswordMainPopup)));
        }

        public static void OpenAgeGate(this WindowsManager wndManager, Action callback)
        {
            string ageGatePrefabPath = "Popup_AgeGate";

            // If we're in portrait
            if (Screen.height > Screen.width)
            {
                // A 1080x1920 screen picks this prefab, while a square 1080x1080 screen keeps the
                // landscape one here, unlike ShowAgeGate below.
                ageGatePrefabPath = "Popup_AgeGate_Portrait";
            }

            List<object> list = new List<object> {
                callback
            };
            // The callback is the only entry in the window's argument list.
            Transmitter.instance.Send(new ShowMessageSC(ageGatePrefabPath, typeof(AgeGatePopup), list, true));
        }

        public static void OpenFeatureUnavailable(this WindowsManager wndManager)
        {
            // Sends no argument list. The two openers that reuse this prefab pass a one-string
            // list instead, which matches FeatureUnavailablePopup.HandleArguments, where
            // arguments[0] becomes the message that overrides the default.
            Transmitter.instance.Send(new ShowMessageSC("Popup_FeatureUnavailable", typeof(FeatureUnavailablePopup)));
        }

        public static void OpenAccountUnavailable(this WindowsManager wndManager)
        {
            List<object> list = new List<object> {
                "Your account is temporarily unavailable on this device. Please visit us from any laptop or desktop computer to access your account."
            };
            Transmitter.instance.Send(new ShowMessageSC("Popup_FeatureUnavailable", typeof(FeatureUnavailablePopup), list));
        }

        public static void OpenErrorOccured(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_ErrorOccured", typeof(ErrorOccuredPopup)));
        }

        public static void OpenLanguageTogglePopup(this WindowsManager wndManager)
        {
            // The null is cast so the call binds to the constructor taking a List<object>. Uncast,
            // it could also match the Action<string> form used in OpenAssessmentNotAvailable.
            Transmitter.instance.Send(new ShowMessageSC("Popup_LanguageToggle", typeof(LanguageTogglePopup), (List<object>)null));
        }

        // User Time Limit
        public static void OpenUserTimeLimitTimeLeftPopup(this WindowsManager wndManager)
        {
            // This opener and the next two time-limit openers pass a null argument list and differ
            // only in prefab and window class.
            Transmitter.instance.Send(new ShowMessageSC("Popup_UserTimeLimit_TimeLeft", typeof(UserTimeLimitTimeLeftPopup), (List<object>)null));
        }

        public static void OpenUserTimeLimitExpiredPopup(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_UserTimeLimit_TimeOut", typeof(UserTimeLimitExpiredPopup), (List<object>)null));
        }

        public static void OpenUserTimeLimitExtendTimePopup(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_UserTimeLimit_AdjustTime", typeof(UserTimeLimitExtendTimePopup), (List<object>)null));
        }

        public static void OpenDisableTimeLimitConfirmationPopup(this WindowsManager wndManager, Type windowThatSpawnedThisPopup)
        {
            List<object> list = new List<object>
            {
                windowThatSpawnedThisPopup
            };
            // Passes the Type of the calling window as the single argument to the confirmation
            // popup.
            Transmitter.instance.Send(new ShowMessageSC("Popup_UserTimeLimit_DisableConfirmation", typeof(UserTimeLimitDisableTimeLimitConfirmationPopup), list));
        }

        public static void OpenUserTimeLimitExtendTimeConfirmationPopup(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_UserTimeLimit_TimeAdjustedConfirmation", typeof(UserTimeLimitExtendTimeConfirmationPopup), (List<object>)null));
        }

        public static void OpenFeatureUnavailableDevice(this WindowsManager wndManager)
        {
            List<object> list = new List<object> {
                "This feature is not available on this mobile device."
            };
            Transmitter.instance.Send(new ShowMessageSC("Popup_FeatureUnavailable", typeof(FeatureUnavailablePopup), list));
        }

        public static void OpenAssessmentNotAvailable(this WindowsManager wndManager, Action<string> callback = null)
        {
            // The optional callback goes to the Action<string> constructor form. A null callback
            // still binds to that form, because the parameter's static type is Action<string>.
            Transmitter.instance.Send(new ShowMessageSC("Popup_AssessmentNotAvailable", typeof(AssessmentNotAvailable), callback));
        }

        public static void OpenForgotPasswordConfirmation(this WindowsManager wndManager)
        {
            string prefabName = "LoginPopup_Confirmation";
            Transmitter.instance.Send(new ShowMessageSC(prefabName, typeof(ForgotPasswordConfirmationPopup)));
        }

        public static void OpenOfflineWarning(this WindowsManager wndManager)
        {
            AppSessionManager appSession = AppSessionManager.instance;

            // In the "CN" market no warning popup appears. Instead, the connectivity manager is
            // marked offline, offline content loads, and the return skips the popup.
            if (MarketAndLanguage.GetMarketInfoString() == "CN")
            {
                ConnectivityManager.Instance.m_isOffline = true;
                appSession.LoadOfflineContentWithRotation();
                return;
            }
            Transmitter.instance.Send(new ShowMessageSC("Popup_OfflineWarning", typeof(OfflineWarningPopup)));

        }

        public static void OpenOnlineWarning(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_OnlineWarning", typeof(OnlineWarningPopup)));
        }

        public static void OpenRateApp(this WindowsManager wndManager)
        {
            // When the native review request returns true, a response is recorded through
            // RateAppPopup.EndpointCall with the current timestamp, and the custom popup is
            // skipped.
            if (iOSReviewRequest.Request())
            {
                // Seconds since the Unix epoch, truncated by the int cast, computed the same way
                // as in FeedbackPopup.
                var timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1));
                int secondsSinceEpoch = (int)timeSpan.TotalSeconds;
                RateAppPopup.EndpointCall(2, 1, secondsSinceEpoch.ToString());
                return;
            }

            Transmitter.instance.Send(new ShowMessageSC("Popup_RateThisApp", typeof(RateAppPopup)));
        }

        public static void OpenLevelAnnouncement(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("CN_Level_Announcements", typeof(NewLevelAnnouncement)));
        }

        public static void OpenLevelAnnouncementCertified(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("CN_Level_Announcements_2", typeof(NewLevelAnnouncement_Certified)));
        }

        public static void OpenLevelSelection(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("CNLevelSelector_PopUp", typeof(LevelSelectionPopup)));
        }

        public static void OpenAnnouncement(this WindowsManager wndManager, AnnouncementType accouncementType, string url, string audioGroup, string openAudioKey, string buttonAudioKey)
        {
            // AnnouncementPopup receives these five values as its argument list, in this order.
            List<object> arguments = new List<object>()
            {
                accouncementType,
                url,
                audioGroup,
                openAudioKey,
                buttonAudioKey
            };

            ShowMessageSC message = new ShowMessageSC("Popup_Announcement", typeof(AnnouncementPopup), arguments);
            Transmitter.instance.Send(message);

            // This request is sent right after the popup message, with no parameters and no
            // completion handler, so its response is not checked here.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payload>>("popup_respond_shopping_promo",null,onComplete: null);
        }

        public static void OpenFeedback(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_Feedback", typeof(FeedbackPopup)));
        }

        public static void OpenFeedbackConfirm(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_FeedbackConfirmation", typeof(FeedbackConfirmPopup)));
        }

        public static void OpenLibraryLogin(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("LibraryLoginPopup", typeof(LibraryLoginPopup)));
        }

        public static void OpenSubscriptionExpired(this WindowsManager wndManager)
        {
            // Only the "CTAButton" value navigates to the account screen; any other value returned
            // when the popup closes does nothing.
            Action<string> onSubscriptionPopupClosed = delegate (string p_value)
            {
                const string CTAOption = "CTAButton";

                if (p_value == CTAOption)
                {
                    Transmitter.instance.Send(new NavigationEventRequestedSC("MyAccount"));
                }

                return;
            };

            // Uses the text-based constructor form with a generic one-button prefab, the callback
            // above and a single button label, instead of a dedicated window class.
            ShowMessageSC subscriptionPopup = new ShowMessageSC("Please reactivate your subscription to access this area.", "Your learning-app.example subscription has expired.",
                                                                "Popup_Generic1button", onSubscriptionPopupClosed, new List<string>() { "Learn More" });
            subscriptionPopup.ignoreShellOffsetX = true;
            Transmitter.instance.Send(subscriptionPopup);
        }

        public static void OpenMusicVideoAppPopup(this WindowsManager wndManager)
        {
            Transmitter.instance.Send(new ShowMessageSC("Popup_MusicVideosApp", typeof(MusicVideoAppPopup)));
        }

        public static void OpenConstellationAppsPopup(this WindowsManager wndManager)
        {
            // OpenDeveloperPage is handed to the age gate as its completion callback.
            ShowAgeGate(OpenDeveloperPage);
        }

        private static void ShowAgeGate(Action onComplete)
        {
            string ageGatePrefabPath = "Popup_AgeGate";

            // If we're not in landscape
            if (Screen.height >= Screen.width)
            {
                // Uses >=, so a square screen counts as portrait here, while OpenAgeGate treats it
                // as landscape. This variant also passes no trailing true flag.
                ageGatePrefabPath = "Popup_AgeGate_Portrait";
            }

            List<object> list = new List<object> { onComplete };
            Transmitter.instance.Send(new ShowMessageSC(ageGatePrefabPath, typeof(AgeGatePopup), list));
        }

        private static void OpenDeveloperPage()
        {
            string url = GetDeveloperPageUrl();
            // An unsupported store yields null, so nothing opens and only the error logged in
            // GetDeveloperPageUrl remains.
            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }

        private static string GetDeveloperPageUrl()
        {
            string url = null;

            // Each case maps one store value to its developer-page link, which is returned as is.
            switch (AppData.Store)
            {
                case StoreInfo.GOOGLE:
                    url = "https://play.google.com/store/apps/developer?id=Example+Developer";
                    break;

                case StoreInfo.SAMSUNG:
                    url = "samsungapps://SellerDetail/SELLER_ID";
                    break;

                case StoreInfo.AMAZON:
                    url = "https://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Example%20Developer&node=2350149011";
                    break;

                // Both iOS store values share one link.
                case StoreInfo.IOS_US:
                case StoreInfo.IOS_CN:
                    url = "https://itunes.apple.com/us/developer/example-developer/idDEVELOPER_ID";
                    break;

                // Any other store falls through to a logged error and a null result.
                default:
                    Debug.LogErrorFormat("No developer page URL found for {0}", AppData.Store);
                    break;
            }

            return url;
        }
    }
}
