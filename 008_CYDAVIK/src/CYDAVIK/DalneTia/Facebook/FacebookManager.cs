/*
 * Posts analytics events to the Facebook Graph API activities endpoint as plain form requests.
 * LogEvent (JSON), LogEventOnlyName and LogLaunchAndInstall all go through the one scene
 * instance's SendEventWithParameters. That method filters the event, builds the form and starts a
 * coroutine that only logs the reply. The static calls need that instance to have run Awake.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Facebook {

	public class FacebookManager : MonoBehaviour {

		#region PUBLIC FIELDS

		public static FacebookManager instance;

		/// <summary>
		/// Friendly names accepted by SendEventWithParameters, mapped to the standard names sent as
		/// _eventName; a name not listed here is rejected with an error.
		/// </summary>
		public static Dictionary<string, string>	m_facebookEventMap =
		new Dictionary<string, string>() {
			{ "AchievedLevel",	"fb_mobile_level_achieved" },
			{ "ActivatedApp",	"fb_mobile_activate_app" },
			{ "InstalledApp", 	"fb_mobile_first_app_launch" },
			{ "AddedPaymentInfo",	"fb_mobile_add_payment_info" },
			{ "AddedToCart",	"fb_mobile_add_to_cart" },
			{ "AddedToWishlist",	"fb_mobile_add_to_wishlist" },
			{ "CompletedRegistration",	"fb_mobile_complete_registration" },
			{ "CompletedTutorial",	"fb_mobile_tutorial_completion" },
			{ "InitiatedCheckout",	"fb_mobile_initiated_checkout" },
			{ "Purchased",		"fb_mobile_purchase" },
			{ "Rated",		"fb_mobile_rate" },
			{ "Searched",		"fb_mobile_search" },
			{ "SpentCredits",	"fb_mobile_spent_credits" },
			{ "UnlockedAchievement",	"fb_mobile_achievement_unlocked" },
			{ "ViewedContent",	"fb_mobile_content_view" },
		};

		#endregion

		#region CONSTANTS

		private const string VERSION_API = "v2.1";
		private const string APP_INSTALL_FLAG = "app_install_player_pref";

		#endregion

		#region UNITY INTERNAL

		/// <summary>
		/// Keeps the first instance; a later one destroys only its own component, not its game
		/// object.
		/// </summary>
		void Awake() {
			if( instance != null && instance != this ) {
				Debug.LogWarning(
					"FacebookManager already exists on game-object " +
					instance.gameObject.name + ". " +
					"Deleting redundant FacebookManager on game-object " +
					gameObject.name
				);
				Destroy( this );
				return;
			}

			instance = this;
		}

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Input that deserializes to null is logged and ignored, while malformed JSON makes
		/// JsonConvert throw; a missing valueToSum is sent as 0.
		/// </summary>
		public static void		LogEvent( string inSerializedFBEvent ) {

			FacebookLogEventActivity fbEvent =
			JsonConvert.DeserializeObject
			<FacebookLogEventActivity>
			( inSerializedFBEvent );

			if( fbEvent == null ) {
				Debug.LogError(
					"FacebookManager: Event input is invalid."
				);
				return;
			}

			instance.SendEventWithParameters(
				fbEvent.m_eventName,
				( fbEvent.m_valueToSum != null ) ? (float) fbEvent.m_valueToSum : 0.0f,
				fbEvent.m_parameters
			);
		}

		public static void		LogEventOnlyName(
			string inName
		) {
			instance.SendEventWithParameters( inName, 0.0f, null );
		}

		/// <summary>
		/// Sends ActivatedApp on every call, and InstalledApp as well while the install flag is 0,
		/// which GetInt also returns when the key was never stored.
		/// </summary>
		public static void		LogLaunchAndInstall() {
			FacebookLogEventActivity fbEvent =
				new FacebookLogEventActivity();

			fbEvent.m_eventName = "ActivatedApp";
			fbEvent.m_valueToSum = 0.0f;
			fbEvent.m_parameters = null;

			LogEvent( JsonConvert.SerializeObject( fbEvent ) );

			// On the first launch also log an installation event.
			// We're going to save an install flag to PlayerPrefs and check if it's absent on launch.
			int installFlag = PlayerPrefs.GetInt( APP_INSTALL_FLAG );
			if( installFlag == 0 ) {
				fbEvent.m_eventName = "InstalledApp";
				LogEvent( JsonConvert.SerializeObject( fbEvent ) );

				// The flag is written once the request is started, not when the reply arrives, so
				// a failed install post is not sent again later.
				PlayerPrefs.SetInt( APP_INSTALL_FLAG, 1 );
			}
		}

		#endregion

		#region PRIVATE METHODS

		/// <summary>
		/// An empty app ID or an unmapped name each return early with a log, before any form is
		/// built, so nothing is posted.
		/// </summary>
		private void		SendEventWithParameters(
			string inEventName,
			float inValueToSum,
			Dictionary<string, object> inParams
		) {
			if( string.IsNullOrEmpty( Core.V1.AppData.AppData.FacebookAppID ) ) {
				Debug.LogWarning(
					"FacebookManager: No app-id found for Facebook app. Not logging facebook event."
				);
				return;
			}

			if( m_facebookEventMap.ContainsKey( inEventName ) == false ) {
				Debug.LogError(
					"FacebookManager: Unrecognised facebook event: " + inEventName + "\n" +
					"Not sending this event."
				);
				return;
			}

			WWWForm form = new WWWForm();

			form.AddField( "event", "CUSTOM_APP_EVENTS" );

			form.AddField( "bundle_version", Application.version );
			// StoreID must hold an entry for the current Store, or this lookup throws.
			form.AddField( "bundle_id", Core.V1.AppData.AppData.StoreID[ Core.V1.AppData.AppData.Store ] );

			form.AddField( "application_tracking_enabled", "1" );
			form.AddField( "advertiser_tracking_enabled", "1" );
			string advertI_D = string.Empty;
			advertI_D = UI.V1.LoadingIndicatorHandler.instance.m_advertisingID;
			Debug.Log( "FacebookManager: Advertising-ID is: " + advertI_D );

			form.AddField( "advertiser_id", advertI_D );

			Dictionary<string, string> eventParams =
				new Dictionary<string, string>();

			eventParams.Add( "_eventName", m_facebookEventMap[ inEventName ] );
			eventParams.Add( "_valueToSum", inValueToSum.ToString() );

			// Seconds since the Unix epoch; Convert.ToInt32 rounds to the nearest integer, e.g.
			// 1700000000.6 becomes 1700000001.
			double unixTime = ( System.DateTime.UtcNow - new System.DateTime( 1970, 1, 1 ) ).TotalSeconds;
			eventParams.Add( "_logTime", System.Convert.ToInt32( unixTime ).ToString() );

			eventParams.Add( "_appVersion", Application.version );

			// Caller values are added as strings after the reserved keys, so a parameter named
			// _eventName, _valueToSum, _logTime or _appVersion makes Add throw.
			if( inParams != null ) {
				foreach( KeyValuePair<string, object> paramKVP in inParams ) {
					eventParams.Add( paramKVP.Key, paramKVP.Value.ToString() );
				}
			}

			Debug.Log( "FacebookManager: Current eventParams is:\n" + JsonConvert.SerializeObject( new Dictionary<string, string>[] { eventParams } ) );

			// custom_events holds a JSON array with one object, e.g.
			// [{"_eventName":"fb_mobile_activate_app","_valueToSum":"0",...}].
			form.AddField( "custom_events", JsonConvert.SerializeObject( new Dictionary<string, string>[] { eventParams } ) );

			Dictionary<string, string> headers = form.headers;
			headers["User-Agent"] = Webview.UnityWebviewController.instance.userAgent;

			string requestUrl =
				"https://graph.facebook.com/" + VERSION_API + "/" +
				Core.V1.AppData.AppData.FacebookAppID + "/activities";

			// Set a facebook activity event.
			WWW			requestActivity =
				new WWW( requestUrl, form.data, headers );

			StartCoroutine( ReceiveFBRequest( requestActivity ) );
		}

		/// <summary>
		/// Waits for the request to finish, then logs the body or the error; nothing is returned to
		/// callers.
		/// </summary>
		private IEnumerator	ReceiveFBRequest( WWW www ) {
			yield return www;

			if( www.error == null ) {
				Debug.Log( "FacebookManager: Request sent successfully. " + www.text );
			}
			else {
				Debug.Log( "FacebookManager: Request returned with error: " + www.error );
			}
		}

		#endregion
	}
}
