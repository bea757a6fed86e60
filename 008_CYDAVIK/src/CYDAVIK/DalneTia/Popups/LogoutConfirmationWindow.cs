using UnityEngine;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.Popups
{

    /// <summary>
    /// Confirmation popup for logging out that closes itself when navigation happens elsewhere.
    /// </summary>
    public class LogoutConfirmationWindow : Window
    {

        #region override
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

        private void Start()
        {
            // Hides all other message windows once this one starts, passing itself so that it is
            // kept open.
            Transmitter.instance.Send<HideAllMessageWindowsSC>(new HideAllMessageWindowsSC(this));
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
                    // Requests the logout. The base handler below still runs for this button as
                    // well.
                    Transmitter.instance.Send<LogoutSC>(new LogoutSC());
                    break;
                default:
                    Debug.LogError("LogoutConfirmationWindow No command for button name = " + buttonName);
                    break;
            }
            base.OnWindowButtonPressed(buttonName);
        }
        #endregion
    }
}
