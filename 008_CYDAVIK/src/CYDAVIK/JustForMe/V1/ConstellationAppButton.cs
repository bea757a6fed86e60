/*
 * Wraps a generic image button for one app entry: Init packs the app record into button info,
 * ConnectComponents binds the icon and label children, and LoadImage starts an HTTP icon download
 * once.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.JustForMe.V1
{
    /// <summary>
    /// ConstellationAppButton
    /// </summary>
    public class ConstellationAppButton : ActivityButtonWithImage<ConstellationAppPayload>
    {
        private ConstellationAppPayload m_payload;

        /// <summary>
        /// Uses the payload's icon_path unchanged as the full URL and sets no label text.
        /// </summary>
        public void Init(ConstellationAppPayload payload)
        {
            m_payload = payload;

            var xmoInfo = new ActivityButtonInfo<ConstellationAppPayload>();
            xmoInfo.m_info = payload;
            xmoInfo.m_fullIconUrl = m_payload.m_icon_path;

            base.Init(xmoInfo);
        }

        protected override void ConnectComponents()
        {
            base.ConnectComponents();

            m_buttonImage = m_button.transform.Find("Container/Button/Icon").GetComponent<Image>();
            m_label = m_button.transform.Find("Container/Button/Label").GetComponent<TextMeshProUGUI>();
        }

        public virtual void LoadImage()
        {
            // The flags keep repeated calls from starting a second download, or from starting one
            // before initialization.
            if (!m_iconLoaded && !m_downloadingIcon && m_initialized)
            {
                // No cache loading yet
                DownloadIconViaHTTP(m_info.m_fullIconUrl);
            }
        }
    }
}
