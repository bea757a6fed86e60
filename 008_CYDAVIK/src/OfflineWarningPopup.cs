using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.AppSession.V1;
using Core.Localization.LinguaFranca;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.UnityAudio.V1;

/// <summary>
/// Offline warning popup.
/// </summary>
public class OfflineWarningPopup : ELAWindow
{
    /// <summary>
    /// Not referenced by the handler below, which switches on button-name strings instead.
    /// </summary>
    public enum ButtonType
    {
        Unknown,
        StayOfflineButton,
        RetryButton,
        CloseButton
    }

    public const string ADDITIONAL_CONTENT_NAME = "Popups/OfflinePopUpAdditionalContent";

    public override void InitAndShowWidow(string title, string message, string windowsStyle, System.Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = true)
    {
        // Must be set before the base init, which presumably reads it while building the window.
        m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
        base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);

        Button closeButton = WindowsUtils.FindELAChild<Button>(this.gameObject, "CloseButton");
        // Hidden so the popup can only be left through Offline or Retry.
        closeButton.gameObject.SetActive(false);

        WindowsManager.instance.RegisterOpenWindow(this);
    }

    /// <summary>
    /// Starts the analytics view.
    /// </summary>
    public override void StartAnalyticsView()
    {
        AnalyticsReportView();
    }

    /// <summary>
    /// Called when a window button is pressed.
    /// </summary>
    /// <param name="buttonName">Button name.</param>
    public override void OnWindowButtonPressed(string buttonName)
    {
        switch (buttonName)
        {
            case "OfflineButton":
                //Go (back) offline, regardless of the connectivity status. So, app will initiate offline manifest request and oplay from offline content on completion.
                OnOfflineButton();
                break;
            case "RetryButton":
                //Just do a request. If we are online, fetching the manifest will set off a cascade of events that will lead into returning the user to their last visited location.
                RetryButton();
                break;
            // The close button is hidden in init, but if it fires anyway it acts as a retry.
            case "CloseButton":
                //Just do a request. If we are online, fetching the manifest will set off a cascade of events that will lead into returning the user to their last visited location.
                RetryButton();
                break;
        }

        base.OnWindowButtonPressed(buttonName);
    }

    /// <summary>
    /// Creates the blocker for pop up.
    /// </summary>
    protected override void CreateBlockerForPopUp()
    {
        // No blocker is created, so tapping outside the popup cannot dismiss it.
        Debug.Log("Do not create the Blocker button for the Offline Warning Popup!");
    }

    /// <summary>
    /// Handles button press that would stay on the current page, despite the fact that user is offline.
    /// </summary>
    void OnOfflineButton()
    {
        //Set app to offline mode and load the offline content
        CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.m_isOffline = true;
        AppSessionManager.instance.LoadOfflineContentWithRotation();
    }

    /// <summary>
    /// Handles retry button press. We want to attempt to get a response online.
    /// </summary>
    void RetryButton()
    {                       
        CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.RetryConnection();
    }

    #region Native Back Button Handling
    /// <summary>
    /// Handles the native back button pressed.
    /// </summary>
    public override void HandleNativeBackButtonPressed()
    {
        //Do nothing when offline warning popup accepts backbutton, thereby escaping it from dismissal.
    }
    #endregion
}
