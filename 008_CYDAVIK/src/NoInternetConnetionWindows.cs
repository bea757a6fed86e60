/*
 * Every button press is handled by the base window, then sent on as a navigation request named
 * after the button.
 */
using UnityEngine;

public class NoInternetConnetionWindows : Window
{
    #region override
    public override void OnWindowButtonPressed(string buttonName)
    {
        base.OnWindowButtonPressed(buttonName);
        CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(buttonName));
    }
    #endregion

}
