/*
 * Builds analytics events for the teacher class-login page and its log-out prompts and hands them
 * to the AnalyticsReceiver singleton. Each public method picks a fixed format string, usually by a
 * linked or not-linked account flag, and fills its placeholders with String.Format. It then logs
 * the result as a page view, a click or a custom event. The class keeps no state between calls, so
 * a new instance can be made for each event, as the avatar button does.
 */
using System;

using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.DalneTia.TeacherLanding
{
	public class TeacherLandingAnalytics
	{
		/// <summary>
		/// In these click formats {0} takes the account-type wording; for the avatar event, {1}
		/// also takes the user-type wording.
		/// </summary>
		private readonly string LINK_CLICK_AVATAR_EVENT = "native teachers:native class login:native {0}:native {1} icon interaction";
		private readonly string LINK_CLICK_DROPDOWN_EVENT = "native teachers:native class login:native {0}:native group dropdown button";
		private readonly string LINK_CLICK_DROPDOWN_ITEM_EVENT = "native teachers:native class login:native {0}:native group list interaction";
		private readonly string LINK_CLICK_LOGOUT_BUTTON_EVENT = "native teachers:native class login:native {0}:native log out";

		private readonly string LINK_CLICK_CHANGE_USER = "native teachers:native change user:native log out prompt:native {0}";
		private readonly string LINK_CLICK_LOGOUT_CLOSE = "native teachers:native log out password prompt:native close";
		private readonly string LINK_CLICK_LOGOUT_FORGOT_PASS = "native teachers:native log out password prompt:native forgot password";

		/// <summary>
		/// Event names logged by SendTeacherCustomEvent, one for each TeacherCustomEventType value.
		/// </summary>
		private readonly string TEACHER_EVENT_LOGOUT_PROMPT = "@teacher:changeUser:logOutPrompt";
		private readonly string TEACHER_EVENT_PASSWORD_POP = "@teacher:logOutPasswordPrompt:openPop";
		private readonly string TEACHER_EVENT_PASSWORD_SUBMIT = "@teacher:logOutPasswordPrompt:submit";
		
		/// <summary>
		/// One of these two is put into {0}, depending on whether the account is linked.
		/// </summary>
		private readonly string LINKED_ACCOUNT_NAME = "multiple teachers";
		private readonly string NON_LINKED_ACCOUNT_NAME = "one teacher";

		private readonly string TEACHER_USER_NAME = "teacher";
		private readonly string STUDENT_USER_NAME = "student";
		
		/// <summary>
		/// URL and PAGE_DETAIL take the account-type wording, while PAGE_CATEGORY and PAGE_SECTION
		/// fill the two slots of the popup formats below.
		/// </summary>
		private readonly string URL = "native teacher::native class login::native class login::native {0}";
		private readonly string AREA = "native teacher::native class login";
		private readonly string PAGE_CATEGORY = "native teacher::native class login";
		private readonly string PAGE_SECTION = "native teacher::native class login::native class login";
		private readonly string PAGE_DETAIL = "native teacher::native class login::native class login::native {0}";

		/// <summary>
		/// For the change-user popup the result is "native teacher::native teacher::native class
		/// login::native teacher::native class login::native class login::native log out pop".
		/// </summary>
		private readonly string POPUP_PAGEVIEW_CHANGEUSER_EVENT = "native teacher::{0}::{1}::native log out pop";
		private readonly string POPUP_PAGEVIEW_LOGOUT_EVENT = "native teacher::{0}::{1}::native log out password prompt";

		public enum TeacherCustomEventType
        {
            CHANGE_USER_LOGOUT_PROMPT, // teacher clicks yes or no when asked to logout
            LOGOUT_PASSWORD_PROMPT_OPEN_POP, // the user is prompted to enter password
            LOGOUT_PASSWORD_PROMPT_SUBMIT  // user enters password
        }

        public void SendAnalyticsPageView(bool p_isLinkedAccount)
		{	
			string accountType = string.Empty;
			
			if (p_isLinkedAccount)
			{
				accountType = LINKED_ACCOUNT_NAME;
			}
			else
			{
				accountType = NON_LINKED_ACCOUNT_NAME;
			}
			
			// The same formatted text is used as both the URL and the page detail, and AREA stays
			// fixed; for a linked account both end in "native multiple teachers".
			ViewAnalyticsEvent args = new ViewAnalyticsEvent(String.Format(URL, accountType), AREA, String.Format(PAGE_DETAIL, accountType), false);
			AnalyticsReceiver.instance.LogEvent(args);
		}

		public void SendAnalyticsChangeUserPageView()
		{	
			// The same formatted string is passed as both the first and the third constructor
			// argument.
			ViewAnalyticsEvent args = new ViewAnalyticsEvent(String.Format(POPUP_PAGEVIEW_CHANGEUSER_EVENT, PAGE_CATEGORY, PAGE_SECTION), 
			                                                 AREA, String.Format(POPUP_PAGEVIEW_CHANGEUSER_EVENT, PAGE_CATEGORY, PAGE_SECTION), false);
			AnalyticsReceiver.instance.LogEvent(args);
		}

		public void SendAnalyticsLogoutPageView()
		{	
			ViewAnalyticsEvent args = new ViewAnalyticsEvent(String.Format(POPUP_PAGEVIEW_LOGOUT_EVENT, PAGE_CATEGORY, PAGE_SECTION), 
			                                                 AREA, String.Format(POPUP_PAGEVIEW_LOGOUT_EVENT, PAGE_CATEGORY, PAGE_SECTION), false);
			AnalyticsReceiver.instance.LogEvent(args);
		}

		public void SendAnalyticsAvatarClicked(bool p_isLinkedAccount, bool p_isTeacher)
		{			
			string accountType = string.Empty;
			string userName = string.Empty;
			if (p_isLinkedAccount)
			{
				accountType = LINKED_ACCOUNT_NAME;
			}
			else
			{
				accountType = NON_LINKED_ACCOUNT_NAME;
			}
			
			if (p_isTeacher)
			{
				userName = TEACHER_USER_NAME;
			}
			else
			{
				userName = STUDENT_USER_NAME;
			}
			
			// Example: a linked account with a student gives "native teachers:native class
			// login:native multiple teachers:native student icon interaction".
			string eventValue = String.Format(LINK_CLICK_AVATAR_EVENT, accountType, userName);
			SendAnalyticsLinkClick(eventValue);
		}

		public void SendAnalyticsLogoutButtonClicked(bool p_isLinkedAccount)
		{			
			string accountType = string.Empty;
			if (p_isLinkedAccount)
			{
				accountType = LINKED_ACCOUNT_NAME;
			}
			else
			{
				accountType = NON_LINKED_ACCOUNT_NAME;
			}
			
			string eventValue = String.Format(LINK_CLICK_LOGOUT_BUTTON_EVENT, accountType);
			SendAnalyticsLinkClick(eventValue);
		}
		
		/// <summary>
		/// The yes or no answer fills the change-user format, giving for example "...native log out
		/// prompt:native yes".
		/// </summary>
		public void SendAnalyticsChangeUserLogoutPrompt(bool p_clickedYes)
		{		
			string yesOrNo = string.Empty;
			if (p_clickedYes)
			{
				yesOrNo = "yes";
			}
			else
			{
				yesOrNo = "no";
			}
			
			string eventValue = String.Format(LINK_CLICK_CHANGE_USER, yesOrNo);
			SendAnalyticsLinkClick(eventValue);
		}
		
		public void SendAnalyticsDropdownClicked(bool p_isLinkedAccount, bool p_isItem)
		{			
			string accountType = string.Empty;
			string eventType = string.Empty;
			if (p_isLinkedAccount)
			{
				accountType = LINKED_ACCOUNT_NAME;
			}
			else
			{
				accountType = NON_LINKED_ACCOUNT_NAME;
			}

			// p_isItem chooses between the list-item format and the dropdown-button format; both
			// take only the account type.
			if (p_isItem)
			{
				eventType = LINK_CLICK_DROPDOWN_ITEM_EVENT;
			}
			else
			{
				eventType = LINK_CLICK_DROPDOWN_EVENT;
			}
			
			string eventValue = String.Format(eventType, accountType);
			SendAnalyticsLinkClick(eventValue);
		}

		public void SendTeacherCustomEvent( TeacherCustomEventType p_eventType)
		{			
			string eventValue = string.Empty;
			if (p_eventType == TeacherCustomEventType.CHANGE_USER_LOGOUT_PROMPT)
			{
				eventValue = TEACHER_EVENT_LOGOUT_PROMPT;
			}
			
			if (p_eventType == TeacherCustomEventType.LOGOUT_PASSWORD_PROMPT_OPEN_POP)
			{
				eventValue = TEACHER_EVENT_PASSWORD_POP;
			}

			if (p_eventType == TeacherCustomEventType.LOGOUT_PASSWORD_PROMPT_SUBMIT)
			{
				eventValue = TEACHER_EVENT_PASSWORD_SUBMIT;
			}
			
			// Each enum value is mapped by its own check. A value with no mapping leaves the
			// string empty, and then nothing is logged.
			if (!string.IsNullOrEmpty(eventValue))
			{
				AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent(eventValue));
			}
		}

		/// <summary>
		/// Fixed strings with no placeholders are logged as clicks unchanged.
		/// </summary>
		public void SendAnalyticsPasswordPromptClose()
		{
			SendAnalyticsLinkClick(LINK_CLICK_LOGOUT_CLOSE);
		}
		
		public void SendAnalyticsPasswordPromptForgot()
		{
			SendAnalyticsLinkClick(LINK_CLICK_LOGOUT_FORGOT_PASS);
		}

		/// <summary>
		/// Every click event from this class passes through here to LogClickEvent.
		/// </summary>
		private void SendAnalyticsLinkClick(string eventValue)
		{
			AnalyticsReceiver.instance.LogClickEvent(eventValue);	
		}
	}
}
