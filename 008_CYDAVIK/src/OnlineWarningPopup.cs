using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.AppSession.V1;
using Core.Localization.LinguaFranca;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.WebServices.V1;

/// <summary>
/// Online warning popup.
/// </summary>
public class OnlineWarningPopup : Window {

    /// <summary>
    /// Set while waiting for ValidatedSessionSC after a restore that already has a manifest and a
    /// token.
    /// </summary>
    bool m_isValidating = false;
    /// <summary>
    /// Set when WebServicesWrapper.Initialize was started; the next ResourceEnumerateSC completes
    /// the return to online.
    /// </summary>
    bool m_waitNextResourceEnumarate = false;

    const string STUDENT_HOMEPAGE_LOCATION = "StudentHomepageMain";


    #region Basic Functions

    /// <summary>
    /// Starts this popup instance.
    /// </summary>
    void Start(){
        // Holds off Shell regeneration while the popup is open; every exit path below clears it
        // again.
        Shell.instance.m_doNotRegenerate = true;

        if (!CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.m_isOffline) {
            Button gotoOnline = WindowsUtils.FindELAChild<Button>(this.gameObject, "StayOfflineButton");
            // Stay Offline is offered only when the app is currently in offline mode.
            gotoOnline.gameObject.SetActive(false);
        }

        Button closeButton = WindowsUtils.FindELAChild<Button>(this.gameObject, "CloseButton");
        closeButton.gameObject.SetActive(false);

        WindowsManager.instance.RegisterOpenWindow(this);
    }

    /// <summary>
    /// Called when the window button is pressed.
    /// </summary>
    /// <param name="buttonName">Button name.</param>
    public override void OnWindowButtonPressed(string buttonName)
    {
        switch (buttonName)
        {
            case "ReturnToOnlineButton":
                //Set app to online mode, and attempt to fetch a new manifest. Then we rotate to the last viewed url.
                OnReturnToOnlineButton();
                break;
            case "StayOfflineButton":
                //Return to current offline interface.
                OnStayOfflineButton();                    
                // The base handler is never called, so CloseWindow here is the only thing that
                // closes the popup.
                CloseWindow();
                break;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        Transmitter.instance.AddListener<ValidatedSessionSC>(HandleSC);
        Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
    }

    void OnReturnToOnlineButton()
    {
        LoadingIndicatorHandler.instance.ShowProgressIndicator(true, null); //Turn on since we are rotating away from the current view to the last visited page

        //Setting up Marketing resource only for the CH2 version..
        if (MarketingServicesWrapper.instance != null && MarketingServicesWrapper.instance.resourcePayload == null)
        {
            MarketingServicesWrapper.instance.Initialize();
        }

        if (WebServicesWrapper.instance.resourcePayload == null)
        {
            //Perform request and once it is completed, set off state machine to load the last content.
            WebServicesWrapper.instance.Initialize(); //This initia;ization will take care of making sure the session is revalidated. Offline or not.
            // Set after Initialize; this assumes ResourceEnumerateSC is delivered later and not
            // during the Initialize call itself.
            m_waitNextResourceEnumarate = true;
        }
        else
        {
            //Failsafe if we already have a manifest, get out of offline mode so that when we rotate away we do so using the normal mechanism, and not
            //rotate to an offline resource.
            CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.m_isOffline = false;

            // Regenerate runs while m_doNotRegenerate is still true on this path; it is cleared
            // later in the ValidatedSessionSC handler.
            Shell.instance.Regenerate();

            if (string.IsNullOrEmpty(AppSessionManager.instance.GetToken()))
            {
                // With no token there is no session to validate, so the popup closes straight
                // away.
                CloseWindow();
            }
            else
            {
                m_isValidating = true;
            }

            // Sent after m_isValidating is set, so a ValidatedSessionSC delivered during this Send
            // is still handled.
            Transmitter.instance.Send(new RestoreSessionSC());
        }
    }

    void OnStayOfflineButton()
    {
        Shell.instance.m_doNotRegenerate = false;
    }

    /// <summary>
    /// Raises the synapse before to resource enumerate event.
    /// </summary>
    /// <param name="command">Command.</param>
    public void HandleSC(ResourceEnumerateSC command)
    {
        if (m_waitNextResourceEnumarate)
        {
            m_waitNextResourceEnumarate = false;

            // we're not offline anymore!
            CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.m_isOffline = false;

            // Regeneration is re-enabled before Regenerate is called.
            Shell.instance.m_doNotRegenerate = false;
            Shell.instance.Regenerate();

            Transmitter.instance.Send(new RestoreSessionSC ());
            CloseWindow();
        }
    }

    public void HandleSC(ValidatedSessionSC command) 
    {
        DebugLogging("m_isValidating = " + m_isValidating);
        if (m_isValidating)
        {
            DebugLogging(string.Format("UserDataManager.instance = {0} \n UserDataManager.instance.GetCurrentUser () = {1}", UserDataManager.instance, UserDataManager.instance != null ? UserDataManager.instance.GetCurrentUser() : null));

            // If no user is loaded yet, the popup stays open and keeps waiting for a later
            // ValidatedSessionSC.
            if (UserDataManager.instance != null && UserDataManager.instance.GetCurrentUser() != null)
            {
                DebugLogging(string.Format("UserDataManager.instance.GetUserGoToLocation () = {0}", UserDataManager.instance.GetUserGoToLocation()));
                Transmitter.instance.Send(new NavigationEventRequestedSC(UserDataManager.instance.GetUserGoToLocation(), null, false));

                m_isValidating = false;

                Shell.instance.m_doNotRegenerate = false;
                Shell.instance.Regenerate();
                CloseWindow();
            }
        }
    }

    void DebugLogging(string szDebug)
    {
        Debug.Log("<color=#00ffffff>OnlineWarningPopup</color>\n" + szDebug);
    }

    #endregion End of Basic Functions

    #region Native Back Button Handling

    public override void HandleNativeBackButtonPressed()
    {
        //do nothing when offline warning popup accepts backbutton, thereby escaping it from dismissal.
    }
    #endregion
    protected override void OnDestroy()
    {
        Transmitter.instance.RemoveListener<ValidatedSessionSC>(HandleSC);
        Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
        // Cleared on destroy so a popup closed any other way does not leave Shell regeneration
        // blocked.
        Shell.instance.m_doNotRegenerate = false;
    }
}
