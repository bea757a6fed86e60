/*
 * Keeps the webview's login cookies in step with the app session. Transmitter messages drive it. A
 * login or validated session starts a coroutine that waits for the persistent webview, copies
 * plog, ulog and PHPSESSID from UserDataManager into the webview, then announces
 * UnityWebviewValidatedSC. validationStarted lets only one such sync run until a restore,
 * validate, login or logout message resets it. A login or logout also wipes webview cookies and
 * cache. User-data and server changes re-push cookies when their names or values differ.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;

using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.UserDataPayload;

namespace CYDAVIK.DalneTia.Webview 
{
	public class UnityWebviewSessionHandler :  MonoBehaviour
	{
		/// <summary>
		/// Singleton set in Awake. Later instances remove their own component and leave this one in
		/// place.
		/// </summary>
		public static UnityWebviewSessionHandler instance;

		// cookie names
		private const string PLOG_NAME = "plog";
		private const string ULOG_NAME = "ulog";
		private const string PHPSESSID_NAME = "PHPSESSID";

		private UserDataModel loginPayload; // payload of login instance - loginPayload.m_user_data.m_cookies => array of cookies

		private Cookie m_Plog; // keeps track of current site cookies
		private Cookie m_Ulog;
		/// <summary>
		/// Reset at the start of each SetCookies call. When no ulog is found, ulog is rebuilt from
		/// plog.
		/// </summary>
		private bool hasUlogValue = false; // hack for API not sending ulog
		private Cookie m_PHPSessionID; // needed for term selector call
		
		private List<Cookie> m_currentCookies;

		/// <summary>
		/// Once true, LoginSuccessSC and ValidatedSessionSC are ignored until one of the reset
		/// handlers sets it back to false.
		/// </summary>
		private bool validationStarted = false;

		private GameObject sessionHandlerGameObject;

		public const bool m_cookiesSet = false;


		#region Unity Methods
		//-----------------------------------------------------------------
		void Awake()
		{
			// get the first instance or delete self if already exists
			if(instance != null && instance != this)
			{
				Debug.LogWarning("UnityWebviewSessionHandler already exists on game-object " + instance.gameObject.name + ". Deleting redundant UnityWebviewSessionHandler on game-object " + this.gameObject.name);
				// Destroy(this) removes only this component, not its game object. The return keeps
				// the duplicate from registering listeners.
				Destroy(this);
				return;
			}
			// first instance mechanism
			instance = this;

			// Registers eight listeners, and OnDestroy removes the same eight.
			Transmitter.instance.AddListener<ValidatedSessionSC>(HandleSC);
			Transmitter.instance.AddListener<LoginSuccessSC>(HandleSC);
			Transmitter.instance.AddListener<LogoutSC>(HandleSC);
			Transmitter.instance.AddListener<UserDataUpdatedSC>(HandleSC);
			Transmitter.instance.AddListener<ChangeServerSC>(HandleSC);
			Transmitter.instance.AddListener<RestoreSessionSC>(HandleSC);
			Transmitter.instance.AddListener<ValidateSC>(HandleSC);
			Transmitter.instance.AddListener<CallLoginSC>(HandleSC);
		}
		//-----------------------------------------------------------------
		void OnDestroy()
		{
			Transmitter.instance.RemoveListener<ValidatedSessionSC>(HandleSC);
			Transmitter.instance.RemoveListener<LoginSuccessSC>(HandleSC);
			Transmitter.instance.RemoveListener<LogoutSC>(HandleSC);
			Transmitter.instance.RemoveListener<UserDataUpdatedSC>(HandleSC);
			Transmitter.instance.RemoveListener<ChangeServerSC>(HandleSC);
			Transmitter.instance.RemoveListener<RestoreSessionSC>(HandleSC);
			Transmitter.instance.RemoveListener<ValidateSC>(HandleSC);
			Transmitter.instance.RemoveListener<CallLoginSC>(HandleSC);
		}
		#endregion



		#region HandleSC Methods
		// clears the current webview cookies and cache to get the site to syncronize with API
		//-----------------------------------------------------------------
		public void HandleSC(RestoreSessionSC command)
		{
			ResetValidationFlag(false);
		}
		//-----------------------------------------------------------------
		public void HandleSC(ValidateSC command)
		{
			// Restore and validate only reopen validation, while the login and logout handlers
			// below also clear webview cookies and cache.
			ResetValidationFlag(false);
		}
		//-----------------------------------------------------------------
		public void HandleSC(CallLoginSC command)
		{
			ResetValidationFlag(true);
		}
		//-----------------------------------------------------------------
		public void HandleSC(LogoutSC command)
		{
			ResetValidationFlag(true);
		}
		//-----------------------------------------------------------------
		private void ResetValidationFlag(bool clearCurrentCookiesInWebview)
		{
			validationStarted = false;
			if(clearCurrentCookiesInWebview)
			{
				UnityWebviewController.instance.m_Webview.CleanCookie();
				UnityWebviewController.instance.m_Webview.CleanCache();
			}
		}

		//-----------------------------------------------------------------
		public void HandleSC(LoginSuccessSC command)
		{
			if(validationStarted)
				return;	


			validationStarted = true;
			StartCoroutine(HandleUserDataUpdate(command.LoginResponse));
		}
		//-----------------------------------------------------------------
		public void HandleSC(ValidatedSessionSC command)
		{
			if(validationStarted)
				return;				
			
			validationStarted = true;
			StartCoroutine(HandleUserDataUpdate(command.userDataPayload));
		}

		// hook for detecting UserData updated state
		//-----------------------------------------------------------------
		public void HandleSC(UserDataUpdatedSC command)
		{
			// CompareCookies returns false while m_currentCookies is still null, so the first
			// update after startup always pushes cookies.
			bool match = CompareCookies(m_currentCookies, UserDataManager.instance.GetCookiesList());
			if(!match)
			{
				SetCookies();
			}
		}

		// hook for detecting Server Change
		//-----------------------------------------------------------------
		public void HandleSC(ChangeServerSC command)
		{
			bool match = CompareCookies(m_currentCookies, UserDataManager.instance.GetCookiesList());
			if(!match)
			{
				SetCookies();
			}
		}
		#endregion


		//-----------------------------------------------------------------
		private void SetCookies()
		{
			hasUlogValue = false; // reset
			// Cleared so a session id from an earlier list is not pushed again. m_Plog and m_Ulog
			// are only overwritten when the new list contains them.
			m_PHPSessionID = null; // only a session id from the current list is pushed

			m_currentCookies = UserDataManager.instance.GetCookiesList(); // get up-to-date cookies

			// can't proceed if cookies are null
			if(m_currentCookies == null)
			{
				Debug.LogWarning("UnityWebviewSessionHandler: No cookies found in UserDataManager instance.");
				return;
			}

			// copy new cookies to webview
			foreach(Cookie currentCookie in m_currentCookies)
			{
				// Names match exactly and case-sensitively. If a name appears twice, the later
				// cookie wins.
				if(currentCookie.m_name.Equals(PLOG_NAME))
				{
					m_Plog = new Cookie(currentCookie);
				}
				else if(currentCookie.m_name.Equals(ULOG_NAME))
				{
					hasUlogValue = true; // hack giving API bug mangled ulog receipt exception
					m_Ulog = new Cookie(currentCookie);
				}
				else if(currentCookie.m_name.Equals(PHPSESSID_NAME))
				{
					m_PHPSessionID = new Cookie(currentCookie);
				}
			}

			// hack giving API bug mangled ulog receipt exception
			// ------------------------------------------------------------
			if(!hasUlogValue)
			{
				Debug.LogWarning("UnityWebviewSessionHandler: Didn't receive ulog from API. Setting plog as the value of ulog.");
				m_Ulog = new Cookie(m_Plog, ULOG_NAME);
			}
			// ------------------------------------------------------------

			// set cookie in webview
			UnityWebviewController.instance.m_Webview.SetCookie(UnityWebviewController.m_primaryDomain,m_Plog.m_name,m_Plog.m_value,UnityWebviewController.m_primaryDomain);
			UnityWebviewController.instance.m_Webview.SetCookie(UnityWebviewController.m_primaryDomain, m_Ulog.m_name,m_Ulog.m_value,UnityWebviewController.m_primaryDomain);

			// PHPSESSID optional
			if(m_PHPSessionID != null)
				UnityWebviewController.instance.m_Webview.SetCookie(UnityWebviewController.m_primaryDomain,m_PHPSessionID.m_name,m_PHPSessionID.m_value,UnityWebviewController.m_primaryDomain);
		}

		//-----------------------------------------------------------------
		private IEnumerator HandleUserDataUpdate(UserDataModel inUserDataPayload)
		{

			// Yields one frame per loop, logging a warning each frame, until the persistent
			// webview reports it is initialized.
			while( !UnityWebviewController.instance.m_persistentInitialized ) // should initialize as of startup, should also be this script's startup blocker
			{
				Debug.LogWarning("UnityWebviewSessionHandler: Waiting while persistent webview is still initializing. Please wait...");
				yield return null;
			}

			loginPayload = inUserDataPayload;
			SetCookies();

			Debug.Log("UnityWebviewSessionHandler: Sending a WebviewValidatedSC");

			// announce to the app that webview has been successfully synched
			Transmitter.instance.Send<UnityWebviewValidatedSC>( new UnityWebviewValidatedSC(loginPayload) );
		}


		#region Debug Methods
		//-----------------------------------------------------------------
		public void DebugClearCookies()
		{
			UnityWebviewController.instance.m_Webview.CleanCookie();
		}

		//-----------------------------------------------------------------
		public void DebugClearCache()
		{
			UnityWebviewController.instance.m_Webview.CleanCache();
		}

		// compares old and new cookies to check whether they match or not
		//-----------------------------------------------------------------
		private bool CompareCookies(List<Cookie> old_cookies, List<Cookie> new_cookies)
		{

			// A null on either side counts as a mismatch, and so does a different count.
			if(old_cookies == null || new_cookies == null)
				return false;

			if(old_cookies.Count != new_cookies.Count)
				return false;

			foreach(Cookie _oldCookie in old_cookies)
			{
				// Order is ignored: old [plog=1, ulog=2] matches new [ulog=2, plog=1]. With
				// duplicate names, only the first cookie of that name in the new list is compared.
				Cookie matchingCookie = new_cookies.FirstOrDefault(c => c.m_name == _oldCookie.m_name);

				if(matchingCookie == null)
					return false;

				if(_oldCookie.m_value != matchingCookie.m_value)
					return false;
			}
			return true;
		}
		#endregion
	}
}
