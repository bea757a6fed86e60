/*
 * Reads analytics event names from dynamic parameters and logs them as click events through
 * AnalyticsReceiver. Subclasses call the send methods when a tap or hold happens.
 */
using System.Collections.Generic;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Pages.V1;

[ButtonHandlerClass("ButtonHandlerAdditionalContentParametersHandler")]
public class ButtonHandlerAdditionalContentParametersHandler : ButtonHandler, IAdditionalContentParametersHandler
{
    public const string LINK_CLICK_KEY = "analytics_click";
    public const string LINK_HOLD_KEY = "analytics_hold";

    public string m_clickAnalytics = string.Empty;
    public string m_holdAnalytics = string.Empty;

    public virtual void HandleParameters(Dictionary<string, string> dynamic_parameters)
    {
        // A null dictionary is ignored, and absent keys keep their previous values, which default
        // to empty.
        if (dynamic_parameters == null) return;

        if (dynamic_parameters.ContainsKey(LINK_CLICK_KEY))
        {
            m_clickAnalytics = dynamic_parameters[LINK_CLICK_KEY];
        }

        if (dynamic_parameters.ContainsKey(LINK_HOLD_KEY))
        {
            m_holdAnalytics = dynamic_parameters[LINK_HOLD_KEY];
        }
    }

    protected void SendClickAnalytics()
    {
        SendClickAnalytics(m_clickAnalytics);
    }

    protected void SendHoldAnalytics()
    {
        // The hold name is sent through the same click-event logging.
        SendClickAnalytics(m_holdAnalytics);
    }

    protected void SendClickAnalytics(string analytics)
    {
        // A null or empty name means nothing is logged.
        if (string.IsNullOrEmpty(analytics))
        {
            return;
        }
        AnalyticsReceiver.instance.LogClickEvent(analytics);

    }
}
