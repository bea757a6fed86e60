/*
 * Fetches the list of companion apps for the current store and shows one button per app. Init
 * sends the request; on success PopulateTray clones the button prefab into the container for each
 * app and then destroys the prefab. Icon downloads wait until OnTrayOpened is first called;
 * buttons made after that load their icons at once. Pressing a button sends that app's deep link.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;
using CYDAVIK.Deeplink.V1;
using System.Text;

namespace CYDAVIK.JustForMe.V1
{
    public class ConstellationAppsTray
    {
        private Transform m_container;
        private GameObject m_appButtonPrefab;
        private List<ConstellationAppButton> m_buttons = new List<ConstellationAppButton>();
        private string m_iconUrlRoot;
        /// <summary>
        /// Becomes true on the first OnTrayOpened call and decides whether new buttons load their
        /// icons immediately.
        /// </summary>
        private bool m_trayFirstOpen = false;
        public void Init(Transform appContainer, GameObject appButtonPrefab)
        {
            m_container = appContainer;
            m_appButtonPrefab = appButtonPrefab;

            // Append Store to args for endpoint
            var parameters = new Dictionary<string, string>();
            // The request argument is a JSON array holding one quoted store string; for example, a
            // store string X becomes ["X"].
            string argsString = GetStoreName(AppData.Store);
            
            parameters.Add("arguments", argsString);

            m_iconUrlRoot = WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");

            // The call returns before the reply arrives, so buttons appear later in
            // OnRequestComplete; failures and timeouts only log.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<EnumerateAppsPayload>>(
                "constellation_app_enumerate_apps",
                parameters, OnRequestComplete, OnRequestFailure, OnRequestTimeout,
                2 // only 1 retry
                );

            Debug.Log("Constellations App Tray Init Complete");
        }

        /// <summary>
        /// Formatting the string for the stores enumerate call
        /// </summary>
        /// <param name="storeInfo"></param>
        /// <returns></returns>
        private string GetStoreName(StoreInfo storeInfo)
        {
            var endString = new StringBuilder(100); // set capacity

            endString.Append("[");

            endString.Append("\"");
            endString.Append(EnumerateAppsUtils.StringForAppsEnumerate(storeInfo));
            endString.Append("\"");                

            endString.Append("]");

            return endString.ToString();
        }

        private void OnRequestFailure()
        {
            Debug.LogError("ConstellationAppsTray - Enumerate Apps request failed");
        }
        private void OnRequestTimeout()
        {
            Debug.LogError("ConstellationAppsTray - Enumerate Apps request timeout");
        }
        private void OnRequestComplete(CYDAVIKWebServicesResponse<EnumerateAppsPayload> reponse)
        {
            // An unsuccessful reply is treated as a failure and leaves the prefab in place.
            if(!reponse.m_success){
                OnRequestFailure();
                return;
            }
            PopulateTray(reponse.m_payload);
            // The prefab served only as a clone template and is not needed once every button
            // exists.
            Object.Destroy(m_appButtonPrefab);
        }

        private void PopulateTray(EnumerateAppsPayload payload)
        {
            for (int i = 0; i < payload.m_apps.Length; ++i)
            {
                ConstellationAppPayload appPayload = payload.m_apps[i];

                GameObject newChild = Object.Instantiate(m_appButtonPrefab, m_container);
                ConstellationAppButton appButton = newChild.AddComponent<ConstellationAppButton>();

                var activityInfo = new ActivityButtonInfo<ConstellationAppPayload>();


                // Joins the CDN root and the relative icon path; for example, root R/ and path
                // a.png give R/a.png.
                var url = new StringBuilder(100);
                url.Append(m_iconUrlRoot); // Root URL + "/"
                url.Append(appPayload.m_icon_path);
                activityInfo.m_fullIconUrl = url.ToString();

                activityInfo.m_labelText = appPayload.m_app_label;
                activityInfo.m_info = appPayload;

                // Uses the base Init overload with the prepared info, so the root-prefixed URL and
                // the label are kept.
                appButton.Init(activityInfo);
                appButton.activityPressed += OnButtonPressed;

                m_buttons.Add(appButton);
                // Before the first open, OnTrayOpened loads this icon instead.
                if (m_trayFirstOpen)
                {
                    appButton.LoadImage();
                }
            }
        }

        public void OnButtonPressed(ActivityButtonInfo<ConstellationAppPayload> payload)
        {
            // Only the deep link of the pressed app is used.
            DeepLinkMessenger.SendDeepLinkMessage(payload.m_info.m_deep_link, null);
        }

        public void OnTrayOpened()
        {
            if (!m_trayFirstOpen)
            {
                Debug.Log("ConstellationAppTray opened first time");

                // Buttons added after the first open load their icons when they are created.
                for(int i = 0; i < m_buttons.Count; i++)
                {
                    m_buttons[i].LoadImage();
                }

                // Set after the loop, so later opens do nothing.
                m_trayFirstOpen = true;
            }
        }

        /// <summary>
        /// Clears each button's activity and drops every reference to the buttons.
        /// </summary>
        void OnDestroy(){
            for(int i = 0; i < m_buttons.Count; i++)
            {
                m_buttons[i].ClearActivity();
            }
            m_buttons.Clear();
        }
    }
    
    /// <summary>
    /// EnumerateAppsPayload
    /// </summary>
    public class EnumerateAppsPayload : Payload
    {
        [JsonProperty("apps")]
        public ConstellationAppPayload[] m_apps
            ;
    }

    /// <summary>
    /// ConstellationAppPayload
    /// </summary>
    public class ConstellationAppPayload
    {
        /// <summary>
        /// Maps the snake_case JSON keys: app_label becomes the button text, icon_path is appended
        /// to the CDN root, and deep_link is sent on press.
        /// </summary>
        [JsonProperty("app_label")]
        public string m_app_label;
        [JsonProperty("bundle_id")]
        public string m_bundle_id;
        [JsonProperty("icon_path")]
        public string m_icon_path;
        [JsonProperty("store_url")]
        public string m_store_url;
        [JsonProperty("deep_link")]
        public string m_deep_link;
    }
}
