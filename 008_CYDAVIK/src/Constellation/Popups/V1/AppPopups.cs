/*
 * Holds popup prefab names as public static string fields and gathers every one of them into
 * POPUPS_LIST. The fields are static fields rather than const, and the list copies their values
 * once, at type initialization. If a field is reassigned later, the list keeps the old string.
 */
using System.Collections.Generic;

namespace Constellation.Popups.V1
{
    public static class AppPopups
    {
        public static string CHANGE_USER = "UserSelectPopUp";
        public static string PARENTGATECODE = "ParentGateCode";
        public static string PARENTGATESWIPE = "ParentGateSwipe";
        public static string TICKETCOUNT = "TicketCount";
        public static string RATETHISAPP = "RateThisApp";
        public static string OFFLINEPOPUP = "OfflinePopup";
        public static string FORGOTPASSWORD_CONFIRMATION_PHONE = "ForgotPassword_Confirmation_Phone";
        public static string FORGOTPASSWORD_CONFIRMATION_TABLET = "ForgotPassword_Confirmation_Tablet";
		public static string FORGOTPASSWORD_PHONE = "ForgotPassword_Phone";
        public static string FORGOTPASSWORD_TABLET = "ForgotPassword_Tablet";
        public static string SUBSCRIPTIONEXPIREDPOPUP = "SubscriptionExpiredPopUp";
        public static string UNSUPPORTEDACCOUNTPOPUP = "UnsupportedAccountPopUp";
        public static string MEMBERSHIPVERIFICATIONPOPUP = "MembershipVerificationPopUp";
        public static string OFFLINEBLOCKLOGOUTPOPUP = "OfflineBlockLogoutPopUp";
        public static string OOPSPOPUP = "OopsPopUp";
		public static string LANGUAGE_TOGGLE_DEMO_POPUP = "LanguageToggleDemoPopup";
        public static string DOWNLOAD_LIMIT_POPUP = "DownloadLimitPopUp";

        /// <summary>
        /// Static field initializers run in textual order, so this list must stay below the fields
        /// it reads; placed above them, it would capture nulls.
        /// </summary>
        public static List<string> POPUPS_LIST = new List<string>() { 
			CHANGE_USER, 
			PARENTGATECODE, 
			PARENTGATESWIPE, 
			TICKETCOUNT, 
			FORGOTPASSWORD_CONFIRMATION_PHONE,
			FORGOTPASSWORD_CONFIRMATION_TABLET,
			FORGOTPASSWORD_PHONE,
			FORGOTPASSWORD_TABLET,
			RATETHISAPP, 
			OFFLINEPOPUP, 
			SUBSCRIPTIONEXPIREDPOPUP,
			UNSUPPORTEDACCOUNTPOPUP, 
			OFFLINEBLOCKLOGOUTPOPUP, 
			MEMBERSHIPVERIFICATIONPOPUP, 
			OOPSPOPUP, 
			LANGUAGE_TOGGLE_DEMO_POPUP, 
			DOWNLOAD_LIMIT_POPUP };
    }
}
