/*
 * Bridges native events and the site running in the webview. Audio and recording callbacks become
 * JavaScript call strings, which PostEventToSite evaluates in UnityWebviewController's webview.
 * Responses from a site request and from an API call are parsed into private JSON classes. Each
 * parsed response then leads to a Facebook or Adjust event, a navigation request sent through
 * Transmitter, or a login. Adjust events from WaitForRequest reach subscribers of the static
 * AdjustEventAction, while OnAPIRequestSuccess logs them through AdjustController directly.
 */
using System;
using UnityEngine;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Facebook;
using Newtonsoft.Json;
using System.Collections.Generic;

using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.DalneTia.Webview.Components
{
	public class WebviewEventDispatcher : MonoBehaviour
	{
		private static event Action<string> m_adjustEventAction;

		/// <summary>
		/// The add accessor removes the handler before adding it, so subscribing the same handler
		/// twice still leaves one invocation. Removing a handler that is not subscribed changes
		/// nothing.
		/// </summary>
		public static event Action<string> AdjustEventAction
		{
			add
			{
				m_adjustEventAction -= value;
				m_adjustEventAction += value;
			}
			remove
			{
				m_adjustEventAction -= value;
			}
		}

		#region Additional Declared classes to aide in the parsing of site to unity call
		/// <summary>
		/// Shape of the JSON parsed by WaitForRequest. Note that the navigation key here is "goto",
		/// while the API payload below uses "go_to".
		/// </summary>
		private class iap_site_response : SiteToUnityCall
		{
			[JsonProperty( "success" )]
			public string success;
			[JsonProperty( "error" )]
			public string error;
			[JsonProperty( "goto" )]
			public string go_to;
			[JsonProperty( "facebookLogEvent" )]
			public string m_facebookLogEvent;
			[JsonProperty( "logAdjustEvent" )]
			public string m_logAdjustEvent;
			[JsonProperty( "login" )]
			public iap_site_response_loginCred m_loginCreds;
		}

		private class iap_site_response_loginCred
		{
			[JsonProperty( "email" )]
			public string m_email;
			[JsonProperty( "password" )]
			public string m_password;
		}
		#endregion

		#region iap json classes
		private class iap_purchaseJSON : SiteToUnityCall
		{
			[JsonProperty( "Payload" )]
			public string payload;
			[JsonProperty( "TransactionID" )]
			public string transactionID;
		}

		/// <summary>
		/// Payload read by OnAPIRequestSuccess. A non-empty go_to takes precedence over both
		/// logAdjustEvent and login.
		/// </summary>
		private class iap_api_purchase_payload : Payload
		{
			[JsonProperty( "login" )]
			public iap_api_purchase_payload_login_JSON login;
			[JsonProperty( "logAdjustEvent" )]
			public string logAdjustEvent;
			[JsonProperty( "go_to" )]
			public string go_to;
		}

		private class iap_api_purchase_payload_login_JSON
		{
			[JsonProperty( "email" )]
			public string email;

			[JsonProperty( "password" )]
			public string password;
		}
		#endregion 

		#region Component Methods

		/// <summary>
		/// All JavaScript in this class is sent through this method into the webview owned by the
		/// UnityWebviewController singleton.
		/// </summary>
		private void PostEventToSite(string javascript)
		{
			UnityWebviewController.instance.m_Webview.EvaluatingJavaScript(javascript);
		}

		/// <summary>
		/// eventString is inserted as it stands, so callers pass it with its own JavaScript quotes.
		/// For example, (7, "'playing'") gives WebviewToSiteAudioMessage(7, 'playing', 'nil').
		/// </summary>
		private string FormatSimpleAudioEvent(int uniqueID, string eventString)
		{
			string jsMessage = "WebviewToSiteAudioMessage(";

			jsMessage += uniqueID + ", " + eventString + ", 'nil')";
			return jsMessage;
		}

		/// <summary>
		/// Unlike the simple events, the third argument carries the duration instead of 'nil'. For
		/// example, (3, 1.5f) posts WebviewToSiteAudioMessage(3, 'loaded', 1.5).
		/// </summary>
		public void AudioLoadedEvent(int soundID, float soundDuration)
		{
			SetCustomeDebugLog(string.Format("AudioLoadedEvent: {0} : {1}", soundID, soundDuration));

			string jsMessage = "WebviewToSiteAudioMessage(";

			// The float is formatted with the invariant culture, so the number in the
			// script does not follow the device locale.
			jsMessage += soundID + ", 'loaded', " + soundDuration.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";

			PostEventToSite(jsMessage);
		}

		public void AudioPositionEvent(int soundID, float soundPosition)
		{
			System.Text.StringBuilder jsMessage = new System.Text.StringBuilder("WebviewToSiteAudioMessage(");

			// Uses the invariant culture like the loaded event, so (3, 0.25f) posts
			// WebviewToSiteAudioMessage(3, 'position', 0.25) even on a comma-decimal locale.
			jsMessage.Append(soundID).Append(", 'position', ").Append(soundPosition.ToString(System.Globalization.CultureInfo.InvariantCulture)).Append(")");
			PostEventToSite(jsMessage.ToString());
		}

		public void AudioPlayingEvent(int soundID)
		{
			SetCustomeDebugLog(string.Format("AudioPlayingEvent: {0} : {1} ", soundID, string.Empty));

			PostEventToSite(FormatSimpleAudioEvent(soundID, "'playing'"));
		}

		public void AudioStoppedEvent(int soundID)
		{
			SetCustomeDebugLog(string.Format("AudioStoppedEvent: {0}", soundID));

			PostEventToSite(FormatSimpleAudioEvent(soundID, "'stopped'"));
		}

		public void AudioPausedEvent(int soundID)
		{
			SetCustomeDebugLog(string.Format("AudioPausedEvent: {0}", soundID));

			PostEventToSite(FormatSimpleAudioEvent(soundID, "'paused'"));
		}

		public void AudioDoneEvent(int soundID)
		{
			SetCustomeDebugLog(string.Format("AudioDoneEvent: {0}", soundID));

			// Posts two messages in this order: first 'done', then 'complete', each with 'nil' as
			// the third argument.
			PostEventToSite(FormatSimpleAudioEvent(soundID, "'done'"));

			string jsMessage = "WebviewToSiteAudioMessage(";

			jsMessage += soundID + ", 'complete', 'nil')";

			PostEventToSite(jsMessage);
		}

		public void RecordingAvailableForPlayback()
		{
			PostEventToSite("eflRecordingAvailable()");
		}

		public void RecordingNotAvailableForPlayback()
		{
			PostEventToSite("eflRecordingNotAvailable()");
		}

		public void RecordedPlaybackDone()
		{
			PostEventToSite("eflPlayAudioDone()");
		}

		public void SendIAPGetRequest(string memberId, string receipt)
		{
		}

		/// <summary>
		/// Coroutine that yields until the WWW request finishes, then parses its text as
		/// iap_site_response. Every path that does not end in yield break reaches the error log at
		/// the end, and that includes a response whose success is not "TRUE".
		/// </summary>
		private System.Collections.IEnumerator WaitForRequest(WWW www)
		{
			yield return www;

			if(www.error == null)
			{

				iap_site_response response = JsonConvert.DeserializeObject<iap_site_response>(www.text);

				if(response.success != null)
				{
					// The comparison is exact and case-sensitive, so "true" falls into the else
					// branch and hides the progress indicator.
					if(response.success == "TRUE")
					{
						if(response.m_facebookLogEvent != null)
						{
							//log FBAnalytics event 
							FacebookManager.LogEvent(response.m_facebookLogEvent);
						}

						if(response.m_logAdjustEvent != null)
						{
							Debug.Log("WebviewEventDispatcher: m_logAdjustEvent: " + response.m_logAdjustEvent);
							// The null check is needed because the event field is null while
							// nothing is subscribed.
							if (m_adjustEventAction != null) {
								m_adjustEventAction(response.m_logAdjustEvent);
							}
						}

						if(!string.IsNullOrEmpty(response.go_to))
						{
							// Reads the plog cookie for the site root domain. A null, empty or "0"
							// value is treated as no signed-in user, so navigation goes to
							// LoginPage instead of the goto target.
							string userIdString = UnityWebviewController.instance.m_Webview.GetCookie(WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.SiteRootUrl),"plog");
							
							if(userIdString == null || userIdString == string.Empty || userIdString == "0")
							{
								Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("LoginPage"));
							}
							else
							{
								Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(response.go_to));
							}
							yield break;
						}
						else if(response.m_loginCreds != null
							&& !string.IsNullOrEmpty(response.m_loginCreds.m_email)
							&& !string.IsNullOrEmpty(response.m_loginCreds.m_password))
						{
							// Only reached when goto is empty, and only if both email and password
							// are non-empty.
							UnityWebviewController.instance.m_appCallParser.CallLogin(response.m_loginCreds.m_email, response.m_loginCreds.m_password);
							yield break;
						}
					}
					else
					{
						Debug.Log("DalneTia success FAILED, canceling process");
						LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
					}
				}
			}

			Debug.LogError("WWW Error: " + www.error);
		}

		/// <summary>
		/// On success, a non-empty go_to means navigation only. Otherwise the Adjust event is
		/// logged if present, and then a login is requested if both credentials are present.
		/// </summary>
		private void OnAPIRequestSuccess(CYDAVIKWebServicesResponse<iap_api_purchase_payload> response)
		{
			if(response.m_success)
			{
				if(response != null && response.m_payload != null)
				{
					if(!string.IsNullOrEmpty(response.m_payload.go_to))
					{
						Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(response.m_payload.go_to));
					}
					else
					{
						if(!string.IsNullOrEmpty(response.m_payload.logAdjustEvent))
						{
							string replacedString = response.m_payload.logAdjustEvent;
							// Every backslash is stripped before logging. For example, {\"k\":1}
							// becomes {"k":1}.
							replacedString = replacedString.Replace("\\", string.Empty);
							Adjust.V1.AdjustController.LogAdjustEvent(replacedString);
						}

						if(response.m_payload.login != null
							&& !string.IsNullOrEmpty(response.m_payload.login.email)
							&& !string.IsNullOrEmpty(response.m_payload.login.password))
						{
							// The login is broadcast as CallLoginSC rather than called directly.
							// UnityWebviewSessionHandler answers that message by clearing the
							// webview's cookies and cache.
							Transmitter.instance.Send<AppSession.V1.CallLoginSC>(new AppSession.V1.CallLoginSC(response.m_payload.login.email, response.m_payload.login.password));
						}
						else
						{
							Debug.LogError("iap_api_purchase API call OnAPIRequestSuccess failed. No go_to, no email address and no password info");
						}
					}
				}
				else
				{
					Debug.LogError("iap_api_purchase API call OnAPIRequestSuccess failed. No response or no payload.");
				}
			}
			else
			{
				// In the failure branch, the error code is read from the payload's m_error.
				Debug.LogError("iap_api_purchase API call failed. Error Code:" + response.m_payload.m_error.m_code );
			}
		}

		private void SetCustomeDebugLog (string inDebugLog)
		{
		}
		#endregion Component Methods
	}
}
