/*
 * Routes the change-user window's buttons. The avatar button asks for the password popup and the
 * logout button for the logout confirmation popup, each by sending a ShowMessageSC. Every press,
 * known or not, is then passed to the base window.
 */
using UnityEngine;

public class ChangeUserWindow : Window
{
    #region override

    public override void OnWindowButtonPressed(string buttonName)
    {
        switch (buttonName)
        {
            case "AvatarButton_Changeuser":
                CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC("Popup", "Password", "Popup_Password"));
                break;
            case "LogoutButton":
                CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send<ShowMessageSC>(new ShowMessageSC("Popup", "LogoutConfirmation", "Popup_LogoutConfirmation"));
                break;
            case "CloseButton":
                break;
            default:
                Debug.LogError("ChangeUserWindow No command for button name = " + buttonName);
                break;
        }
        base.OnWindowButtonPressed(buttonName);
    }

    #endregion

}
