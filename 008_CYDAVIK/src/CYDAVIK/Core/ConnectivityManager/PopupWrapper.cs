/*
 * Shows a two-button message window and records which button the user pressed. Each constructor
 * sends a ShowMessageSC with the generic two-button prefab and registers PopupButtonHandler as the
 * callback. Callers read PopupStatus to see the outcome, which stays WaitingUserFeedback until a
 * recognized button key arrives.
 */
using System;
using System.Collections.Generic;
using CYDAVIK;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;


namespace CYDAVIK.Core.ConnectivityManager {

	public class PopupWrapper
	{
		static readonly Type POPUP_CONTROLLER_TYPE = typeof(Window);
		const string POPUP_PREFAB_NAME = "Popup_Generic2button";
		const string POPUP_CLOSE_BUTTON_KEY = "CloseButton";
		const string POPUP_LEFT_BUTTON_KEY = "CTAButtonLeft";
		const string POPUP_RIGHT_BUTTON_KEY = "CTAButtonRight";

        public PopupWrapper(string p_title, string p_message, List<string> buttonLabels)
		{
			PopupStatus = PopupStatus.WaitingUserFeedback;
            Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC
			{
				title = p_title,
				message = p_message,
				lables = buttonLabels,
				windowStyle = POPUP_PREFAB_NAME,
				controllerType = POPUP_CONTROLLER_TYPE,
				callbackAction = PopupButtonHandler
			});
		}

        /// <summary>
        /// Labels are passed in left, right order.
        /// </summary>
        public PopupWrapper(string p_title, string p_message, string leftButtonName, string rightButtonName)
            : this(p_title, p_message, new List<string> { leftButtonName, rightButtonName })
        {
            
        }

        public PopupStatus PopupStatus { get; private set; }

		/// <summary>
		/// Unknown button names leave the status unchanged, and a later click overwrites an earlier
		/// one.
		/// </summary>
		void PopupButtonHandler(string buttonName) 
		{
			switch (buttonName) 
			{
			case POPUP_CLOSE_BUTTON_KEY:
				PopupStatus = PopupStatus.CloseButtonClick;
				break;
			case POPUP_LEFT_BUTTON_KEY:
				PopupStatus = PopupStatus.LeftButtonClick;
				break;
			case POPUP_RIGHT_BUTTON_KEY:
				PopupStatus = PopupStatus.RightButtonClick;
				break;
			}
		}
	}

}
