/*
 * Base for popups that report analytics. Once the window's text asset loads with content, it logs
 * a view event and calls SendCustomEvent(false), and each button press is handled by the base
 * window and then logged as a click. Click and view names come from the loaded popup content, with
 * the {platform}, {accountType}, {section} and {area} placeholders filled in before logging.
 * Blocker presses are swallowed.
 */
using UnityEngine;
using Core.Localization.LinguaFranca.Runtime;

using CYDAVIK.Analytics.V1;

public class ELAWindow : Window
{
    #region Const
    /// <summary>
    /// Fixed value substituted for every {platform} placeholder in click and view names.
    /// </summary>
    const string PLATFORM = "android";
    #endregion

    #region Load
    protected override void OnAssetsTextLoaded(bool isSuccess, TextAsset assetLoaded, CYDAVIK.Assets.V2.AssetBundleRequest request)
    {
        base.OnAssetsTextLoaded(isSuccess, assetLoaded, request);
        // A failed or empty load logs no view and no custom event.
        if (isSuccess && assetLoaded != null && !string.IsNullOrEmpty(assetLoaded.text))
        {
            StartAnalyticsView();
            SendCustomEvent(false);
        }
    }
    #endregion

    #region Actions
    public override void OnWindowButtonPressed(string buttonName)
    {
        base.OnWindowButtonPressed(buttonName);
        AnalyticsReportClick(buttonName);
    }
    #endregion
    #region Analytics

    /// <summary>
    /// Maps the button name to a configured event name. Unconfigured buttons, missing popup content
    /// or an empty resulting name log nothing.
    /// </summary>
    public virtual void AnalyticsReportClick(string p_button)
    {
        if (m_popUpContent == null)
        {
            return;
        }
        
        string item = string.Empty;
        string accountType;
        try
        {
            accountType = CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetUserAccountType().ToString().ToLower();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            // With no account type, the {accountType} placeholder is left in the event name as
            // written.
            accountType = string.Empty;
        }

        if (m_popUpContent.m_buttons.ContainsKey(p_button))
        {
            item = m_popUpContent.m_buttons[p_button];
            if (item.Contains("{accountType}") && !string.IsNullOrEmpty(accountType))
            {
                item = item.Replace("{accountType}", accountType);
            }
            if (item.Contains("{platform}"))
            {
                // For example, a configured name popup_{platform}_close becomes
                // popup_android_close.
                item = item.Replace("{platform}", PLATFORM);
            }
        }

        if (string.IsNullOrEmpty(item))
        {
            return;
        }

        AnalyticsReceiver.instance.LogClickEvent(item);
    }

    /// <summary>
    /// Override it if you need more customized analytics event
    /// If not make sure you only override the analytics data by m_popUpContent.m_view
    /// </summary>
    public virtual void StartAnalyticsView()
    {
    }

    /// <summary>
    /// Logs only when called with true and the content defines a non-empty appear event. ELAWindow
    /// itself passes false, so subclasses decide by overriding.
    /// </summary>
    public virtual void SendCustomEvent(bool p_hasCustomEvent)
    {
        if (p_hasCustomEvent && m_popUpContent != null && m_popUpContent.m_customEvent != null && !string.IsNullOrEmpty(m_popUpContent.m_customEvent.m_appearEvent))
        {
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent(m_popUpContent.m_customEvent.m_appearEvent));
        }
    }

    /// <summary>
    /// Requires a view entry with a url key; area, page_detail and page_section are then read from
    /// the same dictionary.
    /// </summary>
    public void AnalyticsReportView()
    {
        if (m_popUpContent.m_view == null)
        {
            return;
        }

        if (!m_popUpContent.m_view.ContainsKey("url"))
        {
            Debug.LogWarning("url not found in PopupContent for ELAWindow named: " + name);
            return;
        }

        // different platform
        string url = m_popUpContent.m_view["url"];
        if (url.Contains("{platform}"))
        {
            url = url.Replace("{platform}", PLATFORM);
        }
        if (url.Contains("{section}"))
        {
            // The {section} placeholder in url, page_detail and page_section takes the same
            // current page section from AnalyticsTranslator.
            url = url.Replace("{section}", AnalyticsTranslator.instance.GetPageSectionOnly());
        }

        string area = m_popUpContent.m_view["area"];
        if (area.Contains("{area}"))
        {
            // An empty session token selects the outside-paywall default area; otherwise the most
            // recent page area is used.
            if (string.IsNullOrEmpty(CYDAVIK.AppSession.V1.AppSessionManager.instance.GetToken()))
            {
                area = area.Replace("{area}", DEFAULT_AREA_OUTSIDE_PAYWALL);
            }
            else
            {
                area = area.Replace("{area}", AnalyticsTranslator.instance.GetRecentPageArea());
            }
        }

        string pageDetail = m_popUpContent.m_view["page_detail"];
        if (pageDetail.Contains("{section}"))
        {
            pageDetail = pageDetail.Replace("{section}", AnalyticsTranslator.instance.GetPageSectionOnly());
        }
        string pageSection = m_popUpContent.m_view["page_section"];
        if (pageSection.Contains("{section}"))
        {
            pageSection = pageSection.Replace("{section}", AnalyticsTranslator.instance.GetPageSectionOnly());
        }

        ViewAnalyticsEvent ve = new ViewAnalyticsEvent(url, area, pageDetail, false, null, null);
        AnalyticsReceiver.instance.LogEvent(ve);
    }

    #endregion

    #region Inherit From Blocker
    public override void OnBlockerPressed()
    {
        /// Empty function, don't remove it
        /// Will broke the blocker pattern
        /// disable blocker click for ELAWindow
    }
    #endregion
}
