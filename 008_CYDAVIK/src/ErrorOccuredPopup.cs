/*
 * Reports the click and closes the window for every button; the back button first requests
 * navigation to the student homepage.
 */
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

public class ErrorOccuredPopup : ELAWindow
{

    // Methods
    public override void OnWindowButtonPressed(string buttonName)
    {
        switch (buttonName)
        {
            case "BackButton":
                this.OnBackButton();
                break;
        }


        AnalyticsReportClick(buttonName);
        CloseWindow();
    }

    private void OnBackButton()
    {
        Debug.Log("OnBackButton pressed");

        Transmitter.instance.Send(new NavigationEventRequestedSC("StudentHomepageMain"));
    }
}
