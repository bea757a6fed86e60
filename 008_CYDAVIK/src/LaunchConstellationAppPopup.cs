using System.Collections.Generic;
using UnityEngine;
using System;
using CYDAVIK.UI.V1;
using CYDAVIK.Deeplink.V1;
using CYDAVIK.DalneTia.Popups;

/// <summary>
/// Popup that launches the music video app by deep link once the confirm button is pressed and
/// the age gate is passed.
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
        // The launch runs only once the age gate is passed.
        WindowsManager.instance.OpenAgeGate(agegateCallBack);
    }

    public void AgeGateComplete()
    {
        Debug.Log("<color=orange> !! Launch the things !! </color>");

        DeepLinkMessenger.SendDeepLinkMessage("cydavik.musicvideos.com");
    }
}
