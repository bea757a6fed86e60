/*
 * Runs the user session as a singleton component: commands arriving through Transmitter drive
 * password login, token validation, session restore and logout, and each request goes through
 * WebServicesWrapper with callbacks back into this class. The live login sits in m_data. The token
 * and a SHA-512 login hash, built from the server's content hash and the device name, are
 * persisted to PlayerPrefs so a later launch can restore by validating them. When no session is
 * stored, a cross-app chain runs from the app list through the valid-login and migrate endpoints,
 * stores the migrated login and sends a restore; a failure at any step in that chain logs out.
 * Logout wipes the stored keys and sets a flag that the next resource enumeration result reads to
 * either restore or call LoadSceneAfterLogout.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Utils;

using CYDAVIK.WebServices.V1;

using CYDAVIK.UI.V1;

using CYDAVIK.AppSession.V1;

using CYDAVIK.Core.ConnectivityManager;

using System;

using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Models.UserDataPayload;

using System.Security.Cryptography;
using UnityEngine.Events;

using System.Linq;


using Newtonsoft.Json;

#pragma warning disable 0649

namespace CYDAVIK.AppSession.V1
{
	/// <summary>
	/// App session manager manages setting up a network session and holding the user login data at runtime for a given game build.  All user data is set according to the source and version of this build.
	/// </summary>
	public class AppSessionManager : MonoBehaviour
	{
		/// <summary>
		/// PlayerPrefs keys under which the content hash and token survive restarts;
		/// HasSessionDataInPlayerPrefs needs both to be non-empty.
		/// </summary>
		public const string CONTENT_HASH_PLAYER_PREFS = "content_hash_player_pref";
		public const string TOKEN_PLAYER_PREFS = "token_player_pref";

		/// <summary>
		/// Endpoint keys for WebServicesWrapper.ApiRequestWithEndpoint; validation and session
		/// restore both use VALIDATE_KEY.
		/// </summary>
		protected const string VALIDATE_KEY = "member_revalidate";
		protected const string LOGIN_ENDPOINT_KEY = "member_login";

		/// <summary>
		/// Request option names; login, validate and restore requests all send the device name
		/// under CONTENT_TOKEN.
		/// </summary>
		protected static readonly string TOKEN = "token";
		protected static readonly string CONTENT_TOKEN = "content_token";
		protected static readonly string CONTENT_HASH = "content_hash";

		// ::MemberGetValidLogin
		public static readonly string GET_VALID_LOGIN = "member_get_valid_login";
		protected const string MIGRATE_LOGIN = "member_migrate_login";

		/// <summary>
		/// Set in Awake to the most recently awakened manager; several methods here read through it
		/// rather than through this.
		/// </summary>
		public static AppSessionManager instance;

		/// <summary>
		/// Live session; replaced by a fresh instance on logout and whenever a validation reply
		/// carries a new token.
		/// </summary>
		protected SessionData m_data = new SessionData();
		/// <summary>
		/// Both are overwritten in Awake: the key becomes the device name and the hash becomes the
		/// hash of that name alone.
		/// </summary>
		protected string m_secretKey = "placeholder_secret_key";
		protected string m_secretHash = "placeholder_secret_key_hash";
		/// <summary>
		/// Hash of the server content hash plus the device name, or the stored hash as a fallback;
		/// it is written back to PlayerPrefs after login and after validation.
		/// </summary>
		protected string m_loginHash;
		/// <summary>
		/// Computed once in Awake and handed out once by ConsumeShouldClearCookies.
		/// </summary>
		protected bool m_shouldClearCookies;

		/// <summary>
		/// Serialized, so values set in the Inspector replace this default list.
		/// </summary>
		[SerializeField]
		protected string[] m_defaultAndroidAuthorities = new string[] { "mobi.dalnetia.academy_goo", "mobi.dalnetia.academy_amz", "mobi.dalnetia.samsung", "mobi.dalnetia.baidu.china", "mobi.dalnetia.xiaomi.china", "mobi.dalnetia.wandoujia.china", "mobi.dalnetia.tencent.china", "mobi.dalnetia.cn360.china", "mobi.dalnetiamv.academy" };
		public string[] DefaultAndroidAuthorities
		{
			get { return m_defaultAndroidAuthorities; }
		}

		/// <summary>
		/// Filled by OnGetAppInfo. If it is read before that, the getter logs an error and
		/// substitutes an empty list, which then stays until a response replaces it.
		/// </summary>
		protected static List<EnumeratedApp> m_enumeratedAppList;
		public static List<EnumeratedApp> EnumeratedAppList
		{
			get
			{
				if (m_enumeratedAppList == null)
				{
					m_enumeratedAppList = new List<EnumeratedApp>();
					Debug.LogError("Trying to access EnumeratedApps before any data was assigned!!!!, returning new empty list");
				}
				return m_enumeratedAppList;
			}
			private set { m_enumeratedAppList = value; }
		}

		/// <summary>
		/// Same lazy behavior, filled by OnStoreSpecificConstellationGetAppInfo; a bad
		/// store-specific response leaves it untouched.
		/// </summary>
		protected static List<EnumeratedApp> m_storeSpecificenumeratedAppList;
		public static List<EnumeratedApp> StoreSpecificEnumeratedAppList
		{
			get
			{
				if (m_storeSpecificenumeratedAppList == null)
				{
					m_storeSpecificenumeratedAppList = new List<EnumeratedApp>();
					Debug.LogError("Trying to access EnumeratedApps before any data was assigned!!!!, returning new empty list");
				}
				return m_storeSpecificenumeratedAppList;
			}
			private set { m_storeSpecificenumeratedAppList = value; }
		}

		/// <summary>
		/// Set after a successful password login and cleared by SetPidWasSent.
		/// </summary>
		public bool shouldSendPid { get; protected set; }
		/// <summary>
		/// Set by the logout handler and consumed by the next resource enumeration result.
		/// </summary>
		protected bool m_loggingOut;
		/// <summary>
		/// True from a restore request until validation succeeds, fails, times out or leads to
		/// logout.
		/// </summary>
		public bool m_restoringSession;

		/// <summary>
		/// PlayerPrefs key holding Application.version from the last run.
		/// </summary>
		protected const string APP_VERSION = "appVersion";

		/// <summary>
		/// Registers one handler per command type before publishing the instance and deriving the
		/// device-based key and hash.
		/// </summary>
		protected virtual void Awake()
		{
			Transmitter.instance.AddListener<LoginSuccessSC>(HandleSC);
			Transmitter.instance.AddListener<ResourceEnumerate.ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.AddListener<ValidateSC>(HandleSC);
			Transmitter.instance.AddListener<RestoreSessionSC>(HandleSC);
			Transmitter.instance.AddListener<LogoutSC>(HandleSC);
			Transmitter.instance.AddListener<ActionStackIsEmptySC>(HandleSC);
			Transmitter.instance.AddListener<CallLoginSC>(HandleSC);

			instance = this;
			m_secretKey = SystemInfo.deviceName;
			m_secretHash = GenerateHash(m_secretKey, string.Empty);

			// Reads PlayerPrefs before the coroutine below can write APP_VERSION, because the
			// coroutine yields before its first write.
			CheckForOutdatedCookies();
			StartCoroutine(CheckForOutdatedAppVersion());
		}

		/// <summary>
		/// Unregisters the same seven handlers; instance is left pointing at this object.
		/// </summary>
		protected virtual void OnDestroy()
		{
			Transmitter.instance.RemoveListener<LoginSuccessSC>(HandleSC);
			Transmitter.instance.RemoveListener<ResourceEnumerate.ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.RemoveListener<ValidateSC>(HandleSC);
			Transmitter.instance.RemoveListener<RestoreSessionSC>(HandleSC);
			Transmitter.instance.RemoveListener<LogoutSC>(HandleSC);
			Transmitter.instance.RemoveListener<ActionStackIsEmptySC>(HandleSC);
			Transmitter.instance.RemoveListener<CallLoginSC>(HandleSC);
		}

		/// <summary>
		/// Empty hook for subclasses; nothing in this class calls it.
		/// </summary>
		public virtual void LoadOfflineContentWithRotation()
		{
		}

		/// <summary>
		/// Every result stores the enumeration data and forwards its kill switch. Only the first
		/// result after a logout goes further: it restores if both session keys are stored, and
		/// otherwise calls LoadSceneAfterLogout.
		/// </summary>
		public void HandleSC(CYDAVIK.ResourceEnumerate.ResourceEnumerateSC command)
		{
			m_data.resourceData = command.resourceData;

			ResourceEnumerate.KillSwitchData killSwitchData = command.resourceData.m_actionData.killSwitchData;
			Transmitter.instance.Send(new KillSwitchSC(killSwitchData));

			if (m_loggingOut)
			{
				// Cannot directly navigate to DResources in TransitionLogin fullscreen since the DLC must be installed after enumeration.
				// Navigating through Login will have the worst user experience, but currently handle the installation most robustly
				if (instance.HasSessionDataInPlayerPrefs())
				{
					// get last login + contentHash to restore
					Transmitter.instance.Send(new RestoreSessionSC());
				}
				else
				{
					LoadSceneAfterLogout();
				}

				// Cleared so that later enumerations only update data.
				m_loggingOut = false;
			}
		}

		/// <summary>
		/// Empty hook for subclasses, called when a logout-triggered enumeration finds no stored
		/// session.
		/// </summary>
		protected virtual void LoadSceneAfterLogout()
		{
		}

		/// <summary>
		/// Sends login and password as a JSON array such as ["user","pass"] under "arguments",
		/// together with the device name and its hash; the reply, failure and timeout go to the
		/// three handlers below.
		/// </summary>
		public virtual void HandleSC(CallLoginSC command)
		{
			Dictionary<string, string> options = new Dictionary<string, string>();
			List<string> arguments = new List<string>();
			arguments.Add(command.Login);
			arguments.Add(command.Password);
			options.Add("arguments", JsonConvert.SerializeObject(arguments));

			options.Add(CONTENT_TOKEN, m_secretKey);
			options.Add(CONTENT_HASH, m_secretHash);

			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<UserDataModel>>(
			LOGIN_ENDPOINT_KEY,
			options,
			HandleLoginComplete,
			HandleLoginFailure,
			HandleLoginTimeout
			, 2
			);
		}

		/// <summary>
		/// On success it stores the token and user data, derives the login hash and broadcasts
		/// LoginSuccessSC, unless m_goTo selects the onboarding popup. On failure it broadcasts
		/// LoginErrorSC with the server code when an error object exists.
		/// </summary>
		protected void HandleLoginComplete<T>(CYDAVIKWebServicesResponse<T> payload) where T : UserDataModel
		{
			if (payload.m_success)
			{
                // This m_goTo value ends the login: a popup shows, the progress indicator hides,
                // and no token or data is stored.
                if (payload.m_payload.m_goTo == "LOCATION_TEACHER_REGPATH")
                {
                    ShowMessageSC notification = new ShowMessageSC();
                    notification.windowStyle = "Popup_FeatureUnavailable";
                    notification.message = "Please use a desktop or laptop computer to complete your teacher onboarding at www.learning-academy.example/Teachers. When done, use the app to log in to your account!";
                    notification.title = "Registration Incomplete";
                    notification.controllerType = typeof(FeatureUnavailablePopup);

                    Transmitter.instance.Send(notification);
					LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);
                    return;
                }

				// Runs before m_data is replaced, so overrides still see the previous session.
				OnLoginSuccess();

				// this is here for set Profile ID to mobilePlugin
				shouldSendPid = true;

				// The token is persisted and handed to the mobile plugin before the hash step,
				// which can still return early.
				PlayerPrefs.SetString(TOKEN_PLAYER_PREFS, payload.m_payload.m_token);
				MobilePluginControl.instance.SetXauthToken(payload.m_payload.m_token);

				if (m_data == null)
					m_data = new SessionData();
				m_data.loginData = payload.m_payload;
				UserDataManager.instance.Initialize(m_data.loginData);


				try
				{
					if (m_data.loginData != null && !string.IsNullOrEmpty(m_data.loginData.m_contentHash))
					{
						// The hash input is the content hash followed by the device name; for
						// example, content hash "abc" on device "Pad" hashes "abcPad".
						m_loginHash = GenerateHash(m_data.loginData.m_contentHash, m_secretKey);
					}
					else
					{
						// Without a content hash, the hash stored by an earlier session is reused.
						m_loginHash = PlayerPrefs.GetString(CONTENT_HASH_PLAYER_PREFS);
					}
				}
				catch (Exception error)
				{
					Debug.LogError("AppSessionManager: Failed to load Hash: " + error);
					// Returns without saving the hash or broadcasting LoginSuccessSC, even though
					// the token was already set.
					return;
				}

				// Read through instance, which Awake points at this manager.
				PlayerPrefs.SetString(CONTENT_HASH_PLAYER_PREFS, instance.GetLoginHash());
				PlayerPrefs.Save();

				Transmitter.instance.Send(new LoginSuccessSC(payload.m_payload));
			}
			else
			{
				// A failed response without a payload or error object is reported as a failed response.
				if (payload.m_payload == null || payload.m_payload.m_error == null)
				{
					// Ends in OnLoginFailedResponse and LoginFailedResponseSC, exactly as a
					// request failure does.
					HandleLoginFailure();
					return;
				}
				OnLoginError(payload.m_payload.m_error.m_code);
				Transmitter.instance.Send(new LoginErrorSC(payload.m_payload.m_error.m_code));
			}
		}

		/// <summary>
		/// Used both as the request failure callback and for failed payloads that have no error
		/// object.
		/// </summary>
		protected void HandleLoginFailure()
		{
			OnLoginFailedResponse();
			Transmitter.instance.Send(new LoginFailedResponseSC());
		}

		protected void HandleLoginTimeout()
		{
			OnLoginTimedOut();
			Transmitter.instance.Send(new LoginTimedOutSC());
		}
		protected virtual void OnLoginFailedResponse()
		{
		}
		protected virtual void OnLoginTimedOut()
		{
		}
		protected virtual void OnLoginSuccess()
		{
		}
		protected virtual void OnLoginError(int code)
		{
		}

		/// <summary>
		/// Empty hook; this manager also receives its own LoginSuccessSC broadcast.
		/// </summary>
		public virtual void HandleSC(LoginSuccessSC command)
		{
		}

		/// <summary>
		/// Revalidates with OnLoginValidated as the result handler.
		/// </summary>
		public virtual void HandleSC(ValidateSC command)
		{
			Validate(OnLoginValidated);
		}

		/// <summary>
		/// Rebuilds the login hash the same way login does, then posts the token, device name and
		/// hash to the validate endpoint with onComplete as the result callback. A hash error or
		/// any exception while building the request goes to OnValidationFailure, and no request is
		/// sent.
		/// </summary>
		protected void Validate(Action<SessionValidationResponse> onComplete)
		{
			// generate hash.  This depends on the log data.
			try
			{
				if (m_data.loginData != null && !String.IsNullOrEmpty(m_data.loginData.m_contentHash))
				{
					m_loginHash = GenerateHash(m_data.loginData.m_contentHash, m_secretKey);
				}
				else
				{
					m_loginHash = PlayerPrefs.GetString(CONTENT_HASH_PLAYER_PREFS);
				}
			}
			catch (Exception error)
			{
				Debug.LogException(error);
				OnValidationFailure();
				return;
			}

			try
			{
				Dictionary<string, string> options = new Dictionary<string, string>();
				// Throws when loginData is null; the catch below turns that into
				// OnValidationFailure.
				options.Add(TOKEN, m_data.loginData.m_token);
				options.Add(CONTENT_TOKEN, m_secretKey);
				options.Add(CONTENT_HASH, m_loginHash);

				WebServicesWrapper.instance.ApiRequestWithEndpoint<SessionValidationResponse>(
					VALIDATE_KEY,
					options,
					onComplete,
					OnValidationFailure,
					OnValidationTimeOut);
			}
			catch (Exception error)
			{
				Debug.LogException(error);
				OnValidationFailure();
			}
		}

		/// <summary>
		/// Timeout and failure act alike: each reports lost connectivity, ends restoring and drops
		/// the "Restore" timer, while keeping the session and the stored keys.
		/// </summary>
		protected void OnValidationTimeOut()
		{
			Debug.LogError("Validation timed out");
			Transmitter.instance.Send(new ConnectionChangeStatusSC { HasConnection = false });
			m_restoringSession = false;
			TimeTracker.Delete("Restore");
		}

		protected void OnValidationFailure()
		{
			Debug.LogError("Validation failed");
			Transmitter.instance.Send(new ConnectionChangeStatusSC { HasConnection = false });
			m_restoringSession = false;
			TimeTracker.Delete("Restore");
		}

		/// <summary>
		/// Missing reply data, or any of the three listed error codes, logs out. Every other
		/// outcome initializes user data, persists the hash and token, and broadcasts
		/// ValidatedSessionSC.
		/// </summary>
		protected void OnLoginValidated(SessionValidationResponse response)
		{
			if (response == null || response.userDataPayload == null)
			{
				m_restoringSession = false;
				Debug.LogError("Invalid validation response");
				Logout();
				return;
			}

			if (!response.success && response.userDataPayload.m_error != null)
			{
				Debug.LogErrorFormat("Validation failure: {0}", response.userDataPayload.m_error.m_code);

				// Input specified is invalid
				// JSON INVALID
				// CUG INVALID
				// if we encounter session invalid error, log user out and return to login
				if (response.userDataPayload.m_error.m_code == 100200 || response.userDataPayload.m_error.m_code == 100001 || response.userDataPayload.m_error.m_code == 100201)
				{
					m_restoringSession = false;
					Logout();
					return;
				}
			}

			// Reached on success and on any other failure, including other error codes. A returned
			// token replaces m_data entirely, which drops any stored resourceData, and the token
			// is copied into the payload.
			if (!String.IsNullOrEmpty(response.m_token))
			{
				m_data = new SessionData();

				response.userDataPayload.m_token = response.m_token;
				m_data.loginData = response.userDataPayload;
			}

			// Runs even without a new token, using the reply payload while m_data keeps the old
			// login.
			UserDataManager.instance.Initialize(response.userDataPayload);

			PlayerPrefs.SetString(CONTENT_HASH_PLAYER_PREFS, instance.GetLoginHash());
			// GetToken yields an empty string rather than null, and an empty token leaves the
			// stored one untouched.
			string liveToken = instance.GetToken();
			if (!String.IsNullOrEmpty(liveToken))
			{
				PlayerPrefs.SetString(TOKEN_PLAYER_PREFS, liveToken);
			}
			PlayerPrefs.Save();

			if (!String.IsNullOrEmpty(liveToken))
			{
				MobilePluginControl.instance.SetXauthToken(liveToken);
			}

			// The restoring flag is cleared only after the broadcast.
			Transmitter.instance.Send(new ValidatedSessionSC(response.userDataPayload));
			m_restoringSession = false;
		}

		/// <summary>
		/// On a bad response it only logs; it does not log out.
		/// </summary>
		public void OnStoreSpecificConstellationGetAppInfo(CYDAVIKWebServicesResponse<ConstellationAppEnumerateApps> response)
		{
			if (!response.m_success || response.m_payload == null)
			{
				Debug.LogError("AppSessionManager: Get app info response returned with a false success or invalid payload. Exiting deepLink preparation.");
				return;
			}

			m_storeSpecificenumeratedAppList = response.m_payload.m_apps;
		}

		/// <summary>
		/// A good response replaces the app list and starts the cross-app login attempt; a bad one
		/// logs out through OnMemberGetValidLoginFailed.
		/// </summary>
		public void OnGetAppInfo(CYDAVIKWebServicesResponse<ConstellationAppEnumerateApps> response)
		{
			if (!response.m_success || response.m_payload == null)
			{
				Debug.LogError("AppSessionManager: Get app info response returned with a false success or invalid payload. Exiting xauth preparation.");
				OnMemberGetValidLoginFailed();
				return;
			}

			m_enumeratedAppList = response.m_payload.m_apps;
			BeginXauthAttempt();
		}

		/// <summary>
		/// A failed or timed-out fetch still attempts cross-app login, using whatever list is
		/// already present.
		/// </summary>
		public void OnFailedOrTimeoutGetAppInfo()
		{
			Debug.LogError("XAUTH failed to initialize since end-points did not enumerate online, Xauth will use fallback values or fail");
			BeginXauthAttempt();
		}

		public void OnFailedOrTimeoutStoreSpecificGetAppInfo()
		{
			Debug.LogError("Deep Links failed to initialize since end-points did not enumerate online");
		}

		/// <summary>
		/// Proceeds only when no session keys are stored, since HasExplicitLogoutInPlayerPrefs is
		/// always false here; with stored keys nothing happens and nothing logs out.
		/// </summary>
		void BeginXauthAttempt()
		{
			if (!HasSessionDataInPlayerPrefs() && !HasExplicitLogoutInPlayerPrefs())
			{
				string tokensString = MobilePluginControl.instance.GetXauthTokens();
				CallMemberGetValidLogin(tokensString);
			}
		}

		/// <summary>
		/// An empty token string or "[]" fails at once and logs out. Otherwise the string is
		/// wrapped in one more bracket, so ["t1"] is sent as [["t1"]], a single argument holding
		/// the list.
		/// </summary>
		public void CallMemberGetValidLogin(string tokensString)
		{
			if (string.IsNullOrEmpty(tokensString) || tokensString == "[]")
			{
				OnMemberGetValidLoginFailed();
				return;
			}

			Dictionary<string, string> options = new Dictionary<string, string>();
			options.Add("arguments", "[" + tokensString + "]");

			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<MemberGetValidLogin>>(
			GET_VALID_LOGIN,
			options,
			OnMemberGetValidLogin,
			OnMemberGetValidLoginFailed,
			OnMemberGetValidLoginTimeout
			);
		}

		/// <summary>
		/// Needs success, a payload and a non-null token. That token is sent to the migrate
		/// endpoint as a one-item JSON array, and a failure, timeout or bad reply ends in logout.
		/// </summary>
		public void OnMemberGetValidLogin(CYDAVIKWebServicesResponse<MemberGetValidLogin> response)
		{

			if (response != null && response.m_payload != null && response.m_payload.m_token != null && response.m_success)
			{
				string latestToken = response.m_payload.m_token;

				Dictionary<string, string> options = new Dictionary<string, string>();
				options.Add("arguments", JsonConvert.SerializeObject(new object[] { latestToken }));

				// MemberMigrateLogin
				WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<MemberMigrateLogin>>(
				MIGRATE_LOGIN,
				options,
				OnMemberMigrateLogin,
				OnMemberGetValidLoginFailed,
				OnMemberGetValidLoginTimeout
				);
			}
			else
			{
				Debug.LogError("OnMemberGetValidLogin API response was null or unsuccessful, calling OnXauthFailed");
				OnMemberGetValidLoginFailed();
			}
		}

		/// <summary>
		/// When the token and content hash are both present, it stores the derived hash and the
		/// token just as a login would, passes the token to the plugin, and sends RestoreSessionSC
		/// so they are validated. If any part is missing, it logs out.
		/// </summary>
		public virtual void OnMemberMigrateLogin(CYDAVIKWebServicesResponse<MemberMigrateLogin> response)
		{
			if (response.m_success && response.m_payload != null)
			{
				if (response.m_payload.m_loginInfo != null
					&& response.m_payload.m_loginInfo.m_token != null
					&& response.m_payload.m_loginInfo.m_contentHash != null)
				{
					string newLoginHash = GenerateHash(response.m_payload.m_loginInfo.m_contentHash, m_secretKey);

					PlayerPrefs.SetString(CONTENT_HASH_PLAYER_PREFS, newLoginHash);
					PlayerPrefs.SetString(TOKEN_PLAYER_PREFS, response.m_payload.m_loginInfo.m_token);
					PlayerPrefs.Save();
					MobilePluginControl.instance.SetXauthToken(response.m_payload.m_loginInfo.m_token);
					Transmitter.instance.Send(new RestoreSessionSC());
				}
				else
				{
					Debug.LogError("Login_Info was null or invalid from MemberMigrateLogin API response");
					OnMemberGetValidLoginFailed();
				}
			}
			else
			{
				Debug.LogError("Failed to migrate login in OnMemberMigrateLogin callback");
				OnMemberGetValidLoginFailed();
			}
		}

		/// <summary>
		/// Virtual; by default every failure in the cross-app chain, and every bad app-info
		/// response, logs out.
		/// </summary>
		public virtual void OnMemberGetValidLoginFailed()
		{
			Logout();
		}

		public void OnMemberGetValidLoginTimeout()
		{
			Debug.LogWarning("X-auth request timed out: OnMemberGetValidLoginTimeout");
			OnMemberGetValidLoginFailed();
		}

		/// <summary>
		/// Validates using stored data only: the token and hash come from PlayerPrefs, and the
		/// stored hash is sent as it is rather than recomputed. The "Restore" timer started here is
		/// deleted on validation failure, timeout or logout.
		/// </summary>
		public virtual void HandleSC(RestoreSessionSC command)
		{
			TimeTracker.Start("Restore", false);

			m_restoringSession = true;
			string restoreLoginHash = PlayerPrefs.GetString(CONTENT_HASH_PLAYER_PREFS);
			string restoreToken = PlayerPrefs.GetString(TOKEN_PLAYER_PREFS);

			// Initializing Login Hash using saved hash values from last played
			m_loginHash = restoreLoginHash;

			Dictionary<string, string> options = new Dictionary<string, string>();
			options.Add(TOKEN, restoreToken);
			options.Add(CONTENT_TOKEN, m_secretKey);
			options.Add(CONTENT_HASH, m_loginHash);

			// Runs before the validate request is queued.
			WebServicesWrapper.instance.RestorePidValue();

			WebServicesWrapper.instance.ApiRequestWithEndpoint<SessionValidationResponse>(
				VALIDATE_KEY,
				options,
				OnLoginValidated,
				OnValidationFailure,
				OnValidationTimeOut);
		}

		public void SetPidWasSent()
		{
			shouldSendPid = false;
		}

		/// <summary>
		/// Returns an empty string, never null, when the data, the login or the token is missing.
		/// </summary>
		public string GetToken()
		{
			if (m_data == null)
			{
				return string.Empty;
			}

			if (m_data.loginData == null)
			{
				return string.Empty;
			}

			if (string.IsNullOrEmpty(m_data.loginData.m_token))
			{
				return string.Empty;
			}

			return m_data.loginData.m_token;
		}

		/// <summary>
		/// Does nothing without login data, and an unchanged token causes no writes.
		/// </summary>
		public void SetNewToken(string szToken)
		{
			if (m_data.loginData == null)
			{
				return;
			}

			if (m_data.loginData.m_token != szToken)
			{
				m_data.loginData.m_token = szToken;
				PlayerPrefs.SetString(TOKEN_PLAYER_PREFS, szToken);
				MobilePluginControl.instance.SetXauthToken(szToken);
				PlayerPrefs.Save();
			}

		}

		public string GetLoginHash()
		{
			return m_loginHash;
		}

		/// <summary>
		/// Concatenates the two inputs, treating null as empty, and returns the SHA-512 of their
		/// UTF-8 bytes as 128 lowercase hex characters; if both are empty it logs and returns null.
		/// </summary>
		public string GenerateHash(string contentHash, string token)
		{
			string input = (string.IsNullOrEmpty(contentHash) ? string.Empty : contentHash) +
				(string.IsNullOrEmpty(token) ? string.Empty : token);
			if (string.IsNullOrEmpty(input))
			{
				Debug.LogError("AppSessionManager: Empty string can't be turned into encoded hash.");
				return null;
			}

			byte[] hashInputBytes = Encoding.UTF8.GetBytes(input);
			SHA512 sha512 = SHA512.Create();
			byte[] sha512Hashbytes = sha512.ComputeHash(hashInputBytes);

			// BitConverter produces pairs such as "3F-A0"; removing the dashes and lowercasing
			// gives "3fa0".
			string hash = BitConverter.ToString(sha512Hashbytes);
			hash = hash.Replace("-", string.Empty).ToLower();

			return hash;
		}

		/// <summary>
		/// Not virtual and always false, so only stored session keys can block cross-app login.
		/// </summary>
		public bool HasExplicitLogoutInPlayerPrefs()
		{
			// default: not all apps initialize a Key for logout, if such key is exists then game will requires confirmation for session restore
			return false;
		}

		/// <summary>
		/// Requires both the hash key and the token key to be non-empty.
		/// </summary>
		public bool HasSessionDataInPlayerPrefs()
		{
			string sessionHash = PlayerPrefs.GetString(CONTENT_HASH_PLAYER_PREFS);
			string sessionToken = PlayerPrefs.GetString(TOKEN_PLAYER_PREFS);

			if (string.IsNullOrEmpty(sessionHash) || string.IsNullOrEmpty(sessionToken))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Resets live data and broadcasts LogoutSC, which this manager's own HandleSC(LogoutSC)
		/// also receives.
		/// </summary>
		protected void Logout()
		{
			// NOTE: Don't let this overwrite player prefs since these session keys are used when user goes offline.

			m_data = new SessionData();
			Transmitter.instance.Send(new LogoutSC());
			TimeTracker.Delete("Restore");
		}

		/// <summary>
		/// Clears the stored session and the plugin token without touching live data or starting
		/// the logout flow.
		/// </summary>
		public void DeleteSessionDataFromPlayerPrefs()
		{
			PlayerPrefs.DeleteKey(CONTENT_HASH_PLAYER_PREFS);
			PlayerPrefs.DeleteKey(TOKEN_PLAYER_PREFS);
			MobilePluginControl.instance.DeleteXauthToken();
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Wipes the live and stored session, then sets m_loggingOut and reinitializes web
		/// services, so that the next enumeration result chooses between restore and
		/// LoadSceneAfterLogout.
		/// </summary>
		public virtual void HandleSC(LogoutSC command)
		{
			// Data that's live will be deleted
			m_data = new SessionData();

			PlayerPrefs.DeleteKey(CONTENT_HASH_PLAYER_PREFS);
			PlayerPrefs.DeleteKey(TOKEN_PLAYER_PREFS);
			MobilePluginControl.instance.DeleteXauthToken();
			PlayerPrefs.Save();

			// Log out before going to the next screen.
			Transmitter.instance.Send(new ChangeShellPanelSC(false));

			m_loggingOut = true;

			WebServicesWrapper.instance.Initialize();
            // The marketing wrapper is optional and is skipped when absent.
            if (MarketingServicesWrapper.instance != null)
            {
                MarketingServicesWrapper.instance.Initialize();
            }

			// Enumerate will install DLC and return to login once done.
		}


		protected void ShowExitMessage()
		{
			Transmitter.instance.Send(new OpenPopupSC("POPUP_END_SESSION_CONFIRM"));
		}
		/// <summary>
		/// An empty action stack asks the user to confirm ending the session.
		/// </summary>
		public virtual void HandleSC(ActionStackIsEmptySC command)
		{
			ShowExitMessage();
		}
		/// <summary>
		/// True only on a launch with no stored session and no saved app version.
		/// </summary>
		protected void CheckForOutdatedCookies()
		{
			m_shouldClearCookies = !HasSessionDataInPlayerPrefs() && !HasUnityAppVersion();
		}

		/// <summary>
		/// One-shot read: the first call returns the flag and every later call returns false.
		/// </summary>
		public bool ConsumeShouldClearCookies()
		{
			bool shouldClearCookies = m_shouldClearCookies;
			m_shouldClearCookies = false;
			return shouldClearCookies;
		}

		/// <summary>
		/// Once config is loaded, it wipes all PlayerPrefs when the stored version differs from the
		/// current one and encodes lower than ClearDataBelowVersion, then always saves the current
		/// version. A first launch has no stored version, so nothing is wiped.
		/// </summary>
		protected IEnumerator CheckForOutdatedAppVersion()
		{
			// Wait until we have settings.
			yield return new WaitUntil(() => AppData.IsConfigLoaded);

			string clearLocalPlayerPrefDataVersion = PlayerPrefs.GetString(APP_VERSION);
			// For example, a stored "1.2.3" encodes to 1020300 and a threshold of "1.5.0" to
			// 1050000, so prefs are cleared, session keys included.
			if (PlayerPrefs.HasKey(APP_VERSION)
				&& clearLocalPlayerPrefDataVersion != Application.version
				&& VersionNumberToInt(clearLocalPlayerPrefDataVersion) < VersionNumberToInt(AppData.ClearDataBelowVersion))
			{
				Debug.Log("clearing player prefs, because we jumped ClearDataBelowVersion");
				PlayerPrefs.DeleteAll();
			}
			SaveUnityAppVersion();
		}

		/// <summary>
		/// Encodes major.minor.patch[.build] as digits: major as written, each later part padded to
		/// two digits, and a missing build as 00. Null input, fewer than three parts, or a result
		/// too large for int returns 0; for example, "3000.0.0" gives 3000000000 and therefore 0.
		/// </summary>
		private int VersionNumberToInt(string vn)
		{
			int versionNum = 0;
			if (vn != null)
			{
				string[] versionNumSplit = vn.Split(new char[] { '.' }, 4);
				string twoDigitFormat = "00";
				StringBuilder versionNumBuber = new StringBuilder(13);

				if (versionNumSplit.Length < 3)
				{
					Debug.LogWarning("AppSessionManager: Error parsing app version. Please check that the app version is correctly formatted in settings.");
					return 0;
				}

				versionNumBuber.Append(versionNumSplit[0]);
				versionNumBuber.Append(versionNumSplit[1].ToInt().ToString(twoDigitFormat));
				versionNumBuber.Append(versionNumSplit[2].ToInt().ToString(twoDigitFormat));

				if (versionNumSplit.Length < 4 || versionNumSplit[3] == null)
				{
					versionNumBuber.Append(twoDigitFormat);
				}
				else
				{
					versionNumBuber.Append(versionNumSplit[3].ToInt().ToString(twoDigitFormat));
				}

				if (!int.TryParse(versionNumBuber.ToString(), out versionNum))
				{
					versionNum = 0;
				}
			}
			return versionNum;
		}

		protected bool HasUnityAppVersion()
		{
			return PlayerPrefs.HasKey(APP_VERSION);
		}

		protected void SaveUnityAppVersion()
		{
			PlayerPrefs.SetString(APP_VERSION, Application.version);
			PlayerPrefs.Save();
		}


		/// <summary>
		/// On resume it revalidates only when a login is held; pausing does nothing.
		/// </summary>
		protected void OnApplicationPause(bool paused)
		{
			if (!paused)
			{
				if (m_data.loginData != null)
				{
					Validate(OnLoginValidated);

				}
			}
		}
	}
}
