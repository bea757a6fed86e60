/*
 * Confirmation popup that quits the application when confirmed, built on ELAWindow so its button
 * presses are also reported to analytics. It keeps a NavigationEventRequestedSC listener from
 * Awake to OnDestroy, so any navigation request while it is open broadcasts AllPopupsDestroyedSC
 * and closes it at once. Opening it always passes false for the blocker-close flag and points the
 * window at its own additional-content asset. The appear event is sent only for LIBRARY accounts.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.Popups
{
    public class EndSessionConfirmationWindow : ELAWindow
    {

        /// <summary>
        /// Asset path assigned as the window's additional content each time the window is opened.
        /// </summary>
        public const string ADDITIONAL_CONTENT_NAME = "Popups/EndSessionPopUpAdditionalContent";

        protected override void Awake()
        {
            base.Awake();

            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);

        }


        /// <summary>
        /// Same function as Window.InitAndShowWidow but setting blocker close to false
        /// </summary>
        public override void InitAndShowWidow(string title, string message, string windowsStyle, System.Action<string> externalCallBack, System.Collections.Generic.List<string> lables, System.Collections.Generic.List<Texture2D> images, bool blockerClose = true)
        {
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, false);
        }

        #region Analytics
        /// <summary>
        /// ELAWindow calls this with false after its assets load. For LIBRARY accounts the override
        /// forwards true, so the configured appear event is logged; for other account types nothing
        /// is sent.
        /// </summary>
        public override void SendCustomEvent(bool p_hasCustomEvent)
        {
            if (CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetUserAccountType() == CYDAVIK.DalneTia.Models.UserDataPayload.AccountType.LIBRARY )
            {
                base.SendCustomEvent(true);
            }
        }

        #endregion
        #region Command
        /// <summary>
        /// Expiring Command is sent everywhere (In the game) as something is clicked from a different place
        /// We need to close the window
		/// We need also close all other popdown on the queue
        /// </summary>
        public void HandleSC(NavigationEventRequestedSC command)
        {
            Transmitter.instance.Send<AllPopupsDestroyedSC>(new AllPopupsDestroyedSC());
            CloseWindowImediately();
        }

        #endregion

        #region Buttons
        public override void OnWindowButtonPressed(string buttonName)
        {
            switch (buttonName)
            {
                case "CancelButton":
                case "CloseButton":
                    break;
                case "ConfirmButton":
                    {
                        // Quits outright, and the press still falls through to the base handler
                        // below.
                        UnityEngine.Application.Quit();
                        break;
                    }
                default:
                    Debug.LogError("LogoutConfirmationWindow No command for button name = " + buttonName);
                    break;
            }
            base.OnWindowButtonPressed(buttonName);
        }
        #endregion
    }
}
