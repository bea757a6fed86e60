/*
 * Button with the same parameter handling as ButtonWithParametersHandler, plus a page_name value.
 * A tap sends click analytics and plays tap audio under the same rules as its base, then sends a
 * load-page command. Unlike the base, it shows no popup and requests no scene change.
 */
using System.Collections.Generic;
using CYDAVIK.UnityAudio.V1;
using Newtonsoft.Json;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

[ButtonHandlerClass("GroupedPageButton")]
public class GroupedPageButtonHandler : ButtonWithParametersHandler
{
    public const string PAGE_NAME_PARAM_KEY = "page_name";

    protected string m_pageName = string.Empty;

    public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
    {
        base.HandleParameters(dynamic_parameters);

        if (dynamic_parameters != null)
        {
            TryExtractString(dynamic_parameters, PAGE_NAME_PARAM_KEY, ref m_pageName);
        }
    }

    public override void OnButtonClicked(GameObject sender)
    {
        SendClickAnalytics();
        if (m_baseAudioTap != null)
        {
            if (m_baseAudioTap.m_isLocalized) PlayLocalizedAudio(m_baseAudioTap);
            else Debug.LogError("Non-localized audio configs are not currently supported.");
        }
        else if (m_audioTapKey != string.Empty)
        {
            PlayAudio(m_audioTapKey);
        }

        LoadPage();
    }

    protected void LoadPage()
    {
        // An empty page name skips the command.
        if (string.IsNullOrEmpty(m_pageName))
        {
            return;
        }

        Transmitter.instance.Send<LoadPageSC>(new LoadPageSC(m_pageName));
    }
}
