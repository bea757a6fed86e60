/*
 * Turns messages posted from the web page into app actions. A single ELAAppCallParser registers
 * itself in Awake. It makes sure media, generic and account handler components exist on its
 * GameObject, and exposes them to other code through Instance. IdentifyUnityCall strips a fixed
 * prefix, URL-decodes the rest and reads its action field. It then forwards the whole decoded JSON
 * to the matching handler, to the Transmitter bus, or to the analytics helpers. The
 * subscriptionHack action runs a coroutine that resets the session and scene stack before it
 * navigates to the subscription page.
 */
using UnityEngine;
using CYDAVIK.Adjust.V1;
using CYDAVIK.DalneTia.Facebook;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine.Events;
using System;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.V1.Scenes;
using Newtonsoft.Json;
using System.Collections;
using CYDAVIK.Core.V1.Utils;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Webview.Components
{
    public class ELAAppCallParser : AppCallParser
    {
        /// <summary>
        /// Set by the first instance to run Awake; later instances destroy themselves and leave it
        /// unchanged. Until that first Awake runs, Instance returns null.
        /// </summary>
        private static ELAAppCallParser m_instance;

        /// <summary>
        /// Joined with the market info string in SubscriptionHack to form the scene name that the
        /// navigation request targets.
        /// </summary>
        private const string SUBSCRIPTION_PAGE = "SubscriptionPage";

        public static ELAAppCallParser Instance {
            get { return m_instance; }
        }
        // ========================================
        // UNITY
        // ========================================

        void Awake()
        {
            // Destroy(this) removes only this component, not its GameObject, so the duplicate
            // object's other components stay in place.
            if( m_instance != null ) {
                Debug.LogError( "ELAAppcallParser: Instance already exists. Deleting redundant controller." );
                Destroy( this );
            } else {
                Debug.Log( "ELAAppcallParser: Instanced" );
                m_instance = this;

                // Reuses handler components already on the GameObject and adds any that are
                // missing, so after the first instance's Awake all three properties refer to
                // components on this object.
                mediaAppCalls = gameObject.GetComponent<UnityWebviewAppCallsMedia>();
                genericAppCalls = gameObject.GetComponent<UnityWebviewAppCallsGeneric>();
                accountAppCalls = gameObject.GetComponent<UnityWebviewAppCallsAccount>();

                if( mediaAppCalls == null ) { mediaAppCalls = gameObject.AddComponent<UnityWebviewAppCallsMedia>(); }
                if( genericAppCalls == null ) { genericAppCalls = gameObject.AddComponent<UnityWebviewAppCallsGeneric>(); }
                if( accountAppCalls == null ) { accountAppCalls = gameObject.AddComponent<UnityWebviewAppCallsAccount>(); }
            }
        }

        /// <summary>
        /// Assigned only in the first instance's Awake; a duplicate that destroyed itself leaves
        /// them null.
        /// </summary>
        public UnityWebviewAppCallsMedia mediaAppCalls { get; private set; }
        public UnityWebviewAppCallsGeneric genericAppCalls { get; private set; }
        public UnityWebviewAppCallsAccount accountAppCalls { get; private set; }


        // ========================================
        // Action Parser
        // ========================================

        public override void IdentifyUnityCall(string rawMessage)
        {
            // Null or empty messages are dropped silently.
            if(string.IsNullOrEmpty(rawMessage))
            {
                return;
            }

            // Expects a fixed 13-character prefix ahead of the payload; a non-empty message
            // shorter than 13 characters makes Substring throw ArgumentOutOfRangeException.
            string messageJSON = rawMessage.Substring(13);

            //Added to handle url encoded parsing
            messageJSON = WWW.UnEscapeURL(messageJSON);
            Debug.Log("AppCallParser: Unity-call JSONobject: " + messageJSON);

            // Only the action field is read here; each handler receives the full decoded string
            // and parses its own fields from it.
            SiteToUnityCall unityCallData = JsonConvert.DeserializeObject<SiteToUnityCall>(messageJSON);

            string action = unityCallData.action;
            Debug.Log("AppCallParser: Unity-call action identified: " + action);
            // Handler calls are guarded by Unity's component truth test, which is false for a
            // missing or destroyed component, so an absent handler turns the action into a no-op.
            // Unknown actions fall to default and are logged, never thrown.
            switch (action)
			{
	            case "showShell":
		            if (genericAppCalls) genericAppCalls.ShowShell(messageJSON);
		            break;
				case "addSound" :
		            if (mediaAppCalls) mediaAppCalls.AddAudio(messageJSON);
		            break;
				case "play" :
		            if (mediaAppCalls) mediaAppCalls.PlayAudio(messageJSON);
		            break;

				case "stop" :
		            if (mediaAppCalls) mediaAppCalls.StopAudio(messageJSON);
		            break;
	            case "pause" :
		            if (mediaAppCalls) mediaAppCalls.PauseAudio(messageJSON);
		            break;
				case "getPlayerProperties" :
		            if (mediaAppCalls) mediaAppCalls.GetAudioProperties(messageJSON);
		            break;
	            case "setPlayerProperties" :
		            if (mediaAppCalls) mediaAppCalls.SetAudioPosition(messageJSON);
		            break;
				case "goBack":
					if (genericAppCalls) genericAppCalls.Back();
		            break;
				case "refreshUserInfo":
		            if (accountAppCalls) accountAppCalls.RefreshUserInfo();
		            break;
				case "printCertificate":
					if (genericAppCalls) genericAppCalls.PrintCertificate(messageJSON);
		            break;
	            case "printFileFromURL":
                     Debug.Log("case: printImageFromURL");
		            if (genericAppCalls) genericAppCalls.PrintImageFromURL(messageJSON);
		            break;
				case "inAppPurchase":
		            if (accountAppCalls) accountAppCalls.InAppPurchase(messageJSON);
		            break;
	            case "restoreTransactions":
		            if (accountAppCalls != null) accountAppCalls.RestoreTransactions(messageJSON);
	                break;
	            case "clearCache":
		            if (genericAppCalls) genericAppCalls.ClearCache();
		            break;
                // Recognised but does nothing, which keeps it out of the default error log.
                case "flushCollection":
                    break;
				case "login":
                    if (accountAppCalls) accountAppCalls.SubscriptionLogin(messageJSON);
		            break;
				case "goLogin":
					if (genericAppCalls) genericAppCalls.GoLogin();
		            break;
	            case "displayAgeGateWithNavTo":
		            if (genericAppCalls) genericAppCalls.DisplayAgeGateWithNavTo(messageJSON);
		            break;
	            case "displayAgeGate":
		            if (genericAppCalls) genericAppCalls.DisplayAgeGate(messageJSON);
		            break;
				case "logout":
		            if (accountAppCalls) accountAppCalls.Logout();
		            break;
				case "validateLogin":
		            if (accountAppCalls) accountAppCalls.ValidateLogin(messageJSON);
		            break;
	            case "goTo":
		            if (accountAppCalls) accountAppCalls.GoTo(messageJSON);
		            break;
				case "openUrlInBrowser":
					if (genericAppCalls) genericAppCalls.OpenUrlInBrowser(messageJSON);
		            break;
	            case "openUrlInApp":
		            if (genericAppCalls) genericAppCalls.OpenUrlInApp(messageJSON);
		            break;
				case "refreshWebView":
					if (genericAppCalls) genericAppCalls.RefreshWebview();
		            break;
	            case "showVideo":
		            // The coroutine runs on this component, so playback stops if this GameObject
		            // is deactivated or this component is destroyed.
		            if (mediaAppCalls) StartCoroutine(mediaAppCalls.PlayVideoWeb(messageJSON));
		            break;
	            case "addVideo":
		            // addVideo starts the same coroutine as showVideo.
		            if (mediaAppCalls) StartCoroutine(mediaAppCalls.PlayVideoWeb(messageJSON));
		            break;
	            case "showVideoActivity":
		            if (mediaAppCalls) StartCoroutine(mediaAppCalls.PlayVideoActivity(messageJSON));
		            break;
	            case "showVideoParentDashboard":
		            // Not routed through a handler; it is published on the Transmitter bus for
		            // whichever listener handles the parent dashboard.
		            Transmitter.instance.Send(new ShowVideoParentDashboardSC(messageJSON));
		            break;
				case "changeUser":
		            if (accountAppCalls) accountAppCalls.ChangeUser(messageJSON);
		            break;
				case "openPopup":
		            if (accountAppCalls) accountAppCalls.OpenPopup(messageJSON);
		            break;
				case "openTimerPopup":
		            if (accountAppCalls) accountAppCalls.OpenTimerPopup(messageJSON);
		            break;
				case "showSpinner":
					if (genericAppCalls) genericAppCalls.ShowSpinner();
		            break;
				case "hideSpinner":
					if (genericAppCalls) genericAppCalls.HideSpinner();
		            break;
				case "setUserTickets":
					if (accountAppCalls) accountAppCalls.SetUserTickets(messageJSON);
		            break;
	            // Both spellings, with and without a trailing colon, reach the same logging call.
	            case "facebookLogEvent:":
	            case "facebookLogEvent":
		            FacebookManager.LogEvent(messageJSON);
		            break;
	            case "logAdjustEvent":
		            AdjustController.LogAdjustEvent(messageJSON);
		            break;
	            case "saveFileFromURL":
		            if (genericAppCalls) genericAppCalls.SaveToDevice(messageJSON);
		            break;
	            case "showKeyboard":
		            if (genericAppCalls) genericAppCalls.ShowHideKeyboard(true);
		            break;
	            case "hideKeyboard":
		            if (genericAppCalls) genericAppCalls.ShowHideKeyboard(false);
		            break;
	            case "startRecording":
		            if (mediaAppCalls) mediaAppCalls.StartRecording(messageJSON);
		            break;
	            case "stopRecording":
		            if (mediaAppCalls) mediaAppCalls.StopRecording(messageJSON);
		            break;
	            case "saveRecording":
		            if (mediaAppCalls) mediaAppCalls.SaveRecording();
		            break;
	            case "playRecord":
		            if (mediaAppCalls) mediaAppCalls.playRecording();
		            break;
	            case "checkForRecord":
		            if (mediaAppCalls) mediaAppCalls.CheckRecording(messageJSON);
		            break;
                case "stopRecordingAndPlayback":
                    // Shares the CheckRecording call with checkForRecord.
                    if (mediaAppCalls) mediaAppCalls.CheckRecording(messageJSON);
                    break;
					
	            case "orientationCheckIgnored":
					Debug.LogWarning("Orientation check for subscription page was ignored.");
		            break;

				case "subscriptionHack":
		            Debug.Log("Renew subscription hack initiated");
		            // Started as a coroutine because the sequence waits between its steps.
		            StartCoroutine(SubscriptionHack());
		            break;

	            // Paypal results carry no payload; only the result type is sent on the bus.
	            case "PaypalSuccess":
		            Transmitter.instance.Send(new ParentDashboardPaypalSuccessSC());
		            break;

	            case "PaypalFailed":
		            Transmitter.instance.Send(new ParentDashboardPaypalFailedSC());
		            break;
					
				default:
					Debug.LogError("No Action for " + action);
					break;
			}
		}

        /// <summary>
        /// Delegates to the account handler; when that handler is absent, it logs an error instead
        /// of throwing.
        /// </summary>
        public override void CallLogin(string inEmail, string inPassword)
		{
			if(accountAppCalls != null)
			{
				accountAppCalls.CallLogin(inEmail, inPassword);
			}
			else
			{
				Debug.LogError("ELAAppCallParser: Account App-calls handler not found.");
			}
		}

		/// <summary>
		/// Order matters: the session restore and the scene-stack reset are sent first, then
		/// webview history is cleaned, and only after a half-second wait is the navigation request
		/// to the subscription page sent.
		/// </summary>
		private IEnumerator SubscriptionHack()
		{
		    string subPage = SUBSCRIPTION_PAGE + MarketAndLanguage.GetMarketInfoString();
			
			// close user session
			Transmitter.instance.Send(new RestoreSessionSC());

			// close popup if open
			SceneLoader.instance.AddStackResetScene(subPage);

			// clean history
			if (UnityWebviewController.instance != null) {
				// Skipped when no webview controller instance exists; the rest of the sequence
				// still runs.
				UnityWebviewController.instance.m_Webview.CleanHistory();
			}
			// Puts half a second between the reset requests above and the navigation request
			// below.
			yield return new WaitForSeconds(0.5f);
			// load target page

		    Transmitter.instance.Send(new NavigationEventRequestedSC(subPage, null));
		}
	}
}
