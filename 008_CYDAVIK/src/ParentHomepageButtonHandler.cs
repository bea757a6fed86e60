/*
 * Handles parent homepage buttons. "MyAccount" and "CustomerSupport" play their tap sound, then
 * load the scene and send click analytics only after the age gate passes. All other buttons go to
 * the base handler. With m_buyAssessments set, the scene to load is taken from the
 * "buy_assessments" parameter.
 */
using CYDAVIK.DalneTia.Popups;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ButtonHandlerClass("ParentHomepageButtonHandler")]
public class ParentHomepageButtonHandler : ButtonInteractionHandler
{
    public bool m_buyAssessments;
    private readonly string[] m_instanceNames = new string[] {"MyAccount", "CustomerSupport"};
    private readonly string m_assessmentsBuyLinkKey = "buy_assessments";

    public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
    {
        // Null parameters return before the base handler sees them.
        if (dynamic_parameters == null)
            return;
        base.HandleParameters(dynamic_parameters);
        // The parameter is used only when m_buyAssessments is set; otherwise the scene set by the
        // base is kept.
        if (!m_buyAssessments || !dynamic_parameters.ContainsKey(m_assessmentsBuyLinkKey))
            return;
        m_sceneName = dynamic_parameters[m_assessmentsBuyLinkKey];
    }

    public override void OnButtonClicked(GameObject sender)
    {
        if (m_instanceNames.Contains(sender.name))
        {
            // The sound plays at once, before the age gate is shown.
            if (!string.IsNullOrEmpty(m_audioTapKey))
                PlayAudio(m_audioTapKey);
            WindowsManager.instance.OpenAgeGate(() => OnButtonClickedAfterValidation());
        }
        else
            base.OnButtonClicked(sender);
    }

    private void OnButtonClickedAfterValidation()
    {
        LoadScene();
        SendClickAnalytics();
        // The button counts as clicked only once the age gate has passed.
        m_buttonWasClicked = true;
    }
}
