/*
 * Shows and hides a page by toggling its Canvas, CanvasScaler, GraphicRaycaster and the content
 * camera's GameObject, so the page object itself stays active while hidden. Awake records the most
 * recently awakened page as the static instance and caches a ContentWindowResize found at a fixed
 * child path. Initialize recalculates that component's height and then hides the page. Show also
 * logs an analytics event, and the back and done buttons both just hide the page.
 */
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Pages.V1;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.ParentDashboard.V1
{
    public class WeChatPage : BasePage
    {
        [SerializeField]
        private Camera m_contentCamera;

        //Cached Refs
        private ContentWindowResize contentWindowResize;
        private static WeChatPage m_instance;
        public static WeChatPage instance
        {
            get
            {
                return m_instance;
            }
        }

        //Path To Scene Elements
        private const string PATH_TO_CONTENT_WINDOW_RESIZE = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content";

        protected override void Awake()
        {
            base.Awake();
            m_instance = this;
            GenerateReferences();
            OrientationManager.Instance.SetInitialOrientation();
        }

        private void GenerateReferences()
        {
            Transform t;

            // If nothing exists at this path, contentWindowResize stays null and Initialize skips
            // the height calculation.
            if ((t = transform.Find(PATH_TO_CONTENT_WINDOW_RESIZE)) != null)
            {
                contentWindowResize = t.gameObject.GetComponent<ContentWindowResize>();
            }
        }

        public void Initialize()
        {
            if (contentWindowResize != null)
            {
                contentWindowResize.CalculateHeight();
            }
            Hide();
        }

        #region On Clicks
        public void OnBackButtonClicked()
        {
            Hide();
        }

        public void OnDoneClicked()
        {
            Hide();
        }
        #endregion

        #region Show / Hide
        public void Hide()
        {
            ChangePageDisplayState(false);
        }

        public void Show()
        {
            ChangePageDisplayState(true);
            AnalyticsReceiver.instance.LogEvent(new CustomAnalyticsEvent("@parents:wechat"));
        }
            
        private void ChangePageDisplayState(bool p_show)
        {
            // All three components must be on the same object as this page, and m_contentCamera
            // must be assigned in the inspector.
            GetComponent<Canvas>().enabled = p_show;
            GetComponent<CanvasScaler>().enabled = p_show;
            GetComponent<GraphicRaycaster>().enabled = p_show;
            m_contentCamera.gameObject.SetActive(p_show);
        }
        #endregion
    }
}
