/*
 * Asks whether to turn off the current user's time limit. Yes sends SetUserSettings with
 * siteTimeLimitActive false for UserDataManager.MemberId; success broadcasts
 * UserTimeLimitDisabledSC and closes the window. No, the back button and a failed request reopen
 * the time-limit popup that led here. That popup type comes from HandleArguments and is
 * overwritten by later expiry or reset events. When either time-limit popup registers as open,
 * this window closes, so reopening one also removes this confirmation.
 */
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.Popups
{
	public class UserTimeLimitDisableTimeLimitConfirmationPopup : ELAWindow
	{
		public const string ADDITIONAL_CONTENT_NAME = "Popups/UserTimeLimitDisableTimeLimitConfirmationPopupAdditionalContent";

		/// <summary>
		/// Which time-limit popup No returns to; while it is null or any other type, No opens
		/// nothing.
		/// </summary>
		private Type windowTypeThatCreatedThisWindow;

		protected override void Awake()
		{
			base.Awake();
			Transmitter.instance.AddListener<UserTimeLimitResetSC>(HandleSC);
			Transmitter.instance.AddListener<WindowRegisteredOpenSC>(HandleSC);
			Transmitter.instance.AddListener<UserTimeLimitExpiredSC>(HandleSC);
		}

		protected override void OnDestroy()
		{
			Transmitter.instance.RemoveListener<UserTimeLimitResetSC>(HandleSC);
			Transmitter.instance.RemoveListener<WindowRegisteredOpenSC>(HandleSC);
			Transmitter.instance.RemoveListener<UserTimeLimitExpiredSC>(HandleSC);
			base.OnDestroy();
		}

		public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables,
			List<Texture2D> images, bool blockCollect = true)
		{
			m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
			base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockCollect);
		}

		public override void StartAnalyticsView()
		{
			AnalyticsReportView();
		}

		public override void HandleNativeBackButtonPressed()
		{
			OnWindowButtonPressed("NoButton");
		}

		public override void OnWindowButtonPressed(string buttonName)
		{
			switch (buttonName)
			{
				case "NoButton":
					// Only the two time-limit popup types are reopened; the new popup's
					// WindowRegisteredOpenSC then closes this window.
					if (windowTypeThatCreatedThisWindow == typeof(UserTimeLimitExpiredPopup))
					{
						OpenTimeLimitExpiredPopup();
					}
					else if (windowTypeThatCreatedThisWindow == typeof(UserTimeLimitTimeLeftPopup))
					{
						OpenTimeLimitTimeLeftPopup();
					}
					break;
				case "YesButton":
					DisableUserTimeLimit();
					break;
			}
		}

		private void DisableUserTimeLimit()
		{
			var required = new SetUserSettingsInput.Required(UserDataManager.MemberId);
			var optional = new SetUserSettingsInput.Optional { siteTimeLimitActive = false };

			var user = new SetUserSettingsInput.UserSettings(required, optional);
			// The request holds a single user entry whose only optional setting is
			// siteTimeLimitActive.
			var setUserSettingsInput = new SetUserSettingsInput(new List<SetUserSettingsInput.UserSettings> { user });
			
			Client.Endpoints.Parent.SetUserSettings(setUserSettingsInput,
				OnSetUserSettingsSuccess,
				OnSetUserSettingsError);
			
			// Logged as soon as the request is sent, before its outcome is known.
			AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@disableTimeLimit"));
		}

		private void OnSetUserSettingsSuccess(SetUserSettings payload)
		{
			Transmitter.instance.Send(new UserTimeLimitDisabledSC());
			CloseWindow();
		}

		private void OnSetUserSettingsError(IEndpointError error)
		{
			Debug.LogError($"UserTimeLimitDisableTimeLimitConfirmationPopup | OnSetUserSettingsError error: {error}");
			// On error, returns to the popup that opened this one, as No does.
			OnWindowButtonPressed("NoButton");
		}

		private void OpenTimeLimitExpiredPopup()
		{
			WindowsManager.instance.OpenUserTimeLimitExpiredPopup();
		}

		private void OpenTimeLimitTimeLeftPopup()
		{
			WindowsManager.instance.OpenUserTimeLimitTimeLeftPopup();
		}

		/// <summary>
		/// An expiry while this is open makes No lead to the expired popup instead.
		/// </summary>
		public void HandleSC(UserTimeLimitExpiredSC command)
		{
			windowTypeThatCreatedThisWindow = typeof(UserTimeLimitExpiredPopup);
		}

		public void HandleSC(UserTimeLimitResetSC command)
		{
			// A reset while this is open makes No lead to the time-left popup.
			windowTypeThatCreatedThisWindow = typeof(UserTimeLimitTimeLeftPopup);
		}

		public void HandleSC(WindowRegisteredOpenSC command)
		{
			// Any other window opening leaves this one open.
			var windowType = command.window.GetType();
			if (windowType == typeof(UserTimeLimitExpiredPopup) || windowType == typeof(UserTimeLimitTimeLeftPopup))
			{
				CloseWindow();
			}
		}

		/// <summary>
		/// arguments[0] must be a Type, or the cast throws. An unsupported type only warns and
		/// keeps the earlier opener. Null or empty arguments log an error.
		/// </summary>
		public override void HandleArguments(List<object> arguments)
		{
			if (arguments != null && arguments.Count > 0)
			{
				var callingPopup = (Type)arguments[0];
				if (callingPopup != typeof(UserTimeLimitTimeLeftPopup) && callingPopup != typeof(UserTimeLimitExpiredPopup))
				{
					Debug.LogWarning($"HandleArguments for UserTimeLimitDisableTimeLimitConfirmationPopup could not handle the passed type of: {callingPopup.Name}");
				}
				else
				{
					windowTypeThatCreatedThisWindow = callingPopup;
				}
			}
			else
			{
				Debug.LogError($"HandleArguments for UserTimeLimitDisableTimeLimitConfirmationPopup could not handle the pass arguments!");
			}
		}
	}
}
