/*
 * Reports the user's answer to a rate-the-app prompt. Every way out (rate, no thanks, remind,
 * close, back button, blocker) calls EndpointCall with rated and noshow flags and the timestamp
 * taken when the popup was shown. Rate also opens the store page behind the age gate. Each reply
 * is logged and followed by a ValidateSC.
 */
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
	public class RateAppPopup : ELAWindow
	{
		private const string m_rateRespondEndpoint = "popup_response";
		public const string ADDITIONAL_CONTENT_NAME = "Popups/RateAppPopUpAdditionalContent";
		/// <summary>
		/// Seconds since the Unix epoch as a decimal string, set by SetTimeStamp each time the
		/// popup is shown.
		/// </summary>
		private string m_timeStamp = string.Empty;

		protected override void Awake()
		{
			base.Awake();
			Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
		}

		protected override void OnDestroy()
		{
			Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
			base.OnDestroy();
		}

		public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables,
			List<Texture2D> images, bool blockCollect = true)
		{
			SetTimeStamp();
			m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
			base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
		}

		private void SetTimeStamp()
		{
			var ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
			// The int cast drops the fraction; 86400.7 seconds after the epoch gives "86400".
			var timeStamp = (int)ts.TotalSeconds;
			m_timeStamp = timeStamp.ToString();
		}

		public override void StartAnalyticsView()
		{
			AnalyticsReportView();
		}

		/// <summary>
		/// Rate sends (1,1), NoThanks (0,1), and Remind or Close (0,0); other names send nothing.
		/// The base handler runs for every button afterwards.
		/// </summary>
		public override void OnWindowButtonPressed(string buttonName)
		{
			switch (buttonName)
			{
				case "RateButton":
					EndpointCall( 1, 1, m_timeStamp);
					OnRateButtonClick();
					break;
				case "NoThanksButton":
					EndpointCall( 0, 1, m_timeStamp);
					break;
				case "RemindButton":
				case "CloseButton":
					EndpointCall(0, 0, m_timeStamp);
					break;
			}
			base.OnWindowButtonPressed(buttonName);
		}

		public override void HandleNativeBackButtonPressed()
		{
			// The back button and the blocker report the same as Remind or Close.
			EndpointCall(0, 0, m_timeStamp);
			base.HandleNativeBackButtonPressed();
		}

		public override void OnBlockerPressed()
		{
			EndpointCall(0, 0, m_timeStamp);
			base.OnBlockerPressed();
		}

		private void OnRateButtonClick()
		{
			string urlUsed;
			// Without a store URL for the current store, the error is logged and nothing opens,
			// although the rating was already reported.
			if (!AppData.StoreURL.TryGetValue(AppData.Store, out urlUsed))
			{
				Debug.LogError("Error accessing store url from AppData");
				return;
			}
			
			// The URL opens only if the age gate calls back.
			WindowsManager.instance.OpenAgeGate(() => Application.OpenURL(urlUsed));
		}
		
		/// <summary>
		/// Static, so it needs no instance. The JSON sent is ["rateapp",{...}], where timestamp is
		/// a string and rated and noshow are numbers, e.g.
		/// {"timestamp":"86400","rated":1,"noshow":1,...}.
		/// </summary>
		public static void EndpointCall(int p_rated, int p_noshow, string timeStamp)
		{
			string trackerCookie = WebServicesWrapper.instance.resourcePayload.m_payload.m_trackerCookie.m_value;
			string userAgent = UnityWebviewController.instance.userAgent;
			var args = new object[]
			{
				"rateapp", new Dictionary<string, object>
				{
					{"timestamp", timeStamp},
					{"rated", p_rated},
					{"noshow", p_noshow},
					{"tracker_cookie", trackerCookie},
					{ "user_agent", userAgent }
				}
			};
			string jsonText = JsonConvert.SerializeObject(args);
			var dict = new Dictionary<string, string>
			{
				{"arguments", jsonText}
			};
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<object>>(m_rateRespondEndpoint, dict, OnResponseCalled);
		}

        static void OnResponseCalled(CYDAVIKWebServicesResponse<object> obj)
        {
            // ValidateSC is sent whatever the reply says, failures included.
            Debug.Log("RateAppPopup: Response from endpoint is: " + JsonConvert.SerializeObject(obj));
			Transmitter.instance.Send(new ValidateSC());
		}

		public void HandleSC(NavigationEventRequestedSC command)
		{
			Transmitter.instance.Send(new AllPopupsDestroyedSC());
			CloseWindow();
		}
	}
}
