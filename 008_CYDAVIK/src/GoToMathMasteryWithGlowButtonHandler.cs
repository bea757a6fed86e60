/*
 * Drives a glowing map button that opens a separate app by deep link. Awake decides visibility
 * once, and the button ignores input until the child Spine animation completes a track. A click
 * logs analytics and then does one of two things. If DeepLinkMessenger reports that the _appString
 * scheme is handled, it opens the deep link at once. Otherwise it first shows an age gate, and the
 * gate's callback opens the link. FlushBiEventsAndOpenDeepLink waits for pending analytics sends
 * to finish before sending the deep link.
 */
using CYDAVIK.DalneTia.Models;
using UserDataPayload = CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Deeplink.V1;
using CYDAVIK.UI.V1;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using TrackEntry = Spine.TrackEntry;

[ButtonHandlerClass("GoToMathMasteryWithGlow")]
public class GoToMathMasteryWithGlowButtonHandler : GlowButtonWithParametersHandler
{
    private const string _biButtonClick = "map:math mastery button click";
    private const string _biMasteryOpen = "map:math mastery open";
    private const string _biParentGateOpen = "map:math mastery parent gate";
    private const string _biStoreOpen = "map:math mastery store open";

    /// <summary>
    /// False until the skeleton's animation state raises its first Complete event. Every pointer
    /// and button override checks it before calling the base.
    /// </summary>
    private bool _isInteractable;

    private string _appString;

    #region UNITY FUNCTIONS

    protected override void Awake()
    {
        base.Awake();
        _isInteractable = false;
        _appString = "cydavik.masteringmath.com";
        UpdateVisibility();

        // Requires a SkeletonGraphic under this object. Complete fires for each finished track
        // entry, and any of them makes the button interactable.
        SkeletonGraphic skeleton = transform.GetComponentInChildren<SkeletonGraphic>();
        skeleton.AnimationState.Complete += OnBalloonEntryAnimComplete;
    }

    public override void OnButtonClicked(GameObject sender)
    {
        if (!_isInteractable)
        {
            return;
        }
        base.OnButtonClicked(sender);
        OnClickHandler();
    }

    public override void OnButtonDown(GameObject sender)
    {
        if (_isInteractable)
        {
            base.OnButtonDown(sender);
        }
    }

    public override void OnButtonUp(GameObject sender)
    {
        if (_isInteractable)
        {
            base.OnButtonUp(sender);
        }
    }

    public override void OnPointerDown(GameObject sender)
    {
        if (_isInteractable)
        {
            base.OnPointerDown(sender);
        }
    }

    public override void OnHold(GameObject sender)
    {
        if (_isInteractable)
        {
            base.OnHold(sender);
        }
    }

    #endregion

    #region PRIVATE FUNCTIONS

    private void OnBalloonEntryAnimComplete(TrackEntry trackEntry)
    {
        _isInteractable = true;
    }

    private void AgeGateCallback()
    {
        StartCoroutine(FlushBiEventsAndOpenDeepLink(_biStoreOpen));
    }

    private void OnClickHandler()
    {
        AnalyticsReceiver.instance.LogClickEvent(_biButtonClick);

        if(string.IsNullOrEmpty(_appString))
        {
            return;
        }
        // A handled scheme skips the age gate. Otherwise the link is opened only from the age gate
        // callback, and that path logs a store open rather than a mastery open.
        if (DeepLinkMessenger.IsUrlSchemeHandled(_appString))
        {
            StartCoroutine(FlushBiEventsAndOpenDeepLink(_biMasteryOpen));
        }
        else
        {
            AnalyticsReceiver.instance.LogClickEvent(_biParentGateOpen);

            WindowsManager.instance.OpenAgeGate(AgeGateCallback);
        }
    }

    private IEnumerator FlushBiEventsAndOpenDeepLink(string linkName)
    {
        // Yields a frame before showing the indicator and another after logging. The loop then
        // holds the deep link until AnalyticsReporter.IsSendingEvents turns false, so sending ends
        // before the link goes out.
        yield return null;

        LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

        AnalyticsReceiver.instance.LogClickEvent(linkName, null, null, true);

        yield return null;

        while (AnalyticsReporter.instance.IsSendingEvents)
        {
            yield return null;
        }

        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

        DeepLinkMessenger.SendDeepLinkMessage(_appString);
    }

    private void UpdateVisibility()
    {
        // The parent is hidden outside the US market, on the Amazon store, or when the user
        // manager, current user or path info is missing. Otherwise it shows only at path level 6
        // or below; for example, level 6 shows it and level 7 hides it.
        if (MarketAndLanguage.GetMarketLocation() != MarketLocation.US)
        {
            gameObject.transform.parent.gameObject.SetActive(false);
            return;
        }

        if (CYDAVIK.Core.V1.AppData.AppData.Store == CYDAVIK.Core.V1.AppData.StoreInfo.AMAZON)
        {
            gameObject.transform.parent.gameObject.SetActive(false);
            return;
        }

        UserDataManager userDataManager = UserDataManager.instance;
        if(userDataManager == null)
        {
            Debug.LogWarning("No instance of UserDataManager");
            gameObject.transform.parent.gameObject.SetActive(false);
            return;
        }

        CYDAVIK.DalneTia.Models.UserDataPayload.AccountData currentUser = userDataManager.GetCurrentUser();
        if (currentUser == null)
        {
            Debug.LogWarning("AccountData has not been set");
            gameObject.transform.parent.gameObject.SetActive(false);
            return;
        }


        if (currentUser.m_pathInfo == null)
        {
            Debug.LogWarning("Account has no path info");
            gameObject.transform.parent.gameObject.SetActive(false);
            return;
        }

        bool showButton = currentUser.m_pathInfo.m_level <= 6;
        gameObject.transform.parent.gameObject.SetActive(showButton);
    }

    #endregion
}
