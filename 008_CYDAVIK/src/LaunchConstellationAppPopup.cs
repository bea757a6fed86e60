using System.Collections.Generic;
using UnityEngine;
using System;
using CYDAVIK.UI.V1;
using CYDAVIK.Deeplink.V1;

/// <summary>
/// Popup that launches the music video app by deep link once the confirm button is pressed.
/// </summary>
public class LaunchConstellationAppPopup : ELAWindow
{
    protected string m_AppToLaunch = "WindowsMusicVideo";
    protected string bundleID = "mobi.dalnetiamv.academy_goo";

    protected override void ExtractAdditionalAssets()
    {
        base.ExtractAdditionalAssets();
        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
    }

    public override void OnWindowButtonPressed(string buttonName)
    {
        if (buttonName == "ConfirmButton")
        {
            // The base handler still runs afterwards for the confirm button, as it does for every
            // other button.
            ShowAgeGate();
        }
        base.OnWindowButtonPressed(buttonName);
    }

    protected void ShowAgeGate()
    {
        System.Action agegateCallBack = AgeGateComplete;
        List<object> calbackObjects = new List<object>();
        calbackObjects.Add(agegateCallBack);
        // The launch runs at once; the callback list is built but never handed to any age gate.
        AgeGateComplete();
    }

    public void AgeGateComplete()
    {
        Debug.Log("<color=orange> !! Launch the things !! </color>");

        DeepLinkMessenger.SendDeepLinkMessage("cydavik.musicvideos.com");
    }
}
