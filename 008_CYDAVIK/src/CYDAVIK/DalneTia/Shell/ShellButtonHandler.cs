/*
 * Sets up a shell button from dynamic parameters. HandleParameters reads a tap sound, a list of
 * hold sounds and an audio-wait flag, and sends a preload message for each sound. A later click
 * plays the tap sound and may log a click event.
 */
namespace CYDAVIK.DalneTia.Shell
{
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

#region Attributes

[ButtonHandlerClass("ShellButtonHandler")]

#endregion

public class ShellButtonHandler : ButtonWithParametersHandler, CYDAVIK.Pages.V1.IAdditionalContentParametersHandler
{
    #region Overrides

    public override void OnButtonClicked(GameObject sender)
    {
        this.ButtonClicked();
    }

    #endregion

    #region Connectors

    /// <summary>
    /// The click-analytics field only decides whether a click is logged, and the event carries just
    /// the current page section with every other argument null.
    /// </summary>
    private void ButtonClicked()
    {
        // play audio if present
        if (this.m_audioTapKey != string.Empty)
        {
            this.PlayAudio(this.m_audioTapKey);
        }

        // send analytics
        if (!string.IsNullOrEmpty(this.m_clickAnalytics))
        {
            string pageName = AnalyticsTranslator.instance.GetPageSectionOnly();
            AnalyticsReceiver.instance.LogClickEvent(pageName, null, null, false, null);
        }
    }

    public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
    {
        base.HandleParameters(dynamic_parameters);

        // get audio if specified
        if (dynamic_parameters.ContainsKey(SOUND_TAP_PARAM_KEY))
        {
            this.m_audioTapKey = dynamic_parameters[SOUND_TAP_PARAM_KEY];
            if (this.m_audioTapKey != string.Empty)
            {
                // preload it
                Transmitter.instance.Send<DynamicPageLoadSoundSC>(new DynamicPageLoadSoundSC(this.gameObject.name, this.m_audioTapKey));
            }
        }

        if(dynamic_parameters.ContainsKey(SOUND_HOLD_PARAM_KEY))
        {
            if(!string.IsNullOrEmpty(dynamic_parameters[SOUND_HOLD_PARAM_KEY]))
            {
                // The hold value is a semicolon-separated list, so "a;b" gives two keys and two
                // preload messages, each tagged with this object's name.
                this.m_audioHoldKey = dynamic_parameters[SOUND_HOLD_PARAM_KEY].Split(';');
                foreach(string audio in this.m_audioHoldKey)
                {
                    Transmitter.instance.Send<DynamicPageLoadSoundSC>(new DynamicPageLoadSoundSC(this.gameObject.name, audio));
                }
            }
        }


        // get waiting param 
        if (dynamic_parameters.ContainsKey(AUDIO_WAIT_KEY))
        {
            // The flag is parsed as JSON, so the text must be true or false, and any other text
            // makes JsonConvert throw.
            this.m_waitForAudio = JsonConvert.DeserializeObject<bool>(dynamic_parameters[AUDIO_WAIT_KEY]);
        }
    }

    #endregion
}
}
