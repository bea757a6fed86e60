/*
 * Builds one app's entry on the downloads page from a prefab and keeps its download-more button in
 * step with connectivity. Create instantiates the prefab, makes sure this component is on it,
 * stores the app id and calls Init. Init sets the name and icon sprite, decides the button's
 * visibility and wires the icon's Button to the deep-link handler. Start subscribes to
 * connectivity-change messages, which re-run the visibility check with the stored id. OnDestroy
 * removes both handlers that Start added.
 */
using System.Collections.Generic;

using Constellation.Popups.V1;
using UnityEngine;
using UnityEngine.Events;
using Constellation.Popups.V1;
using CYDAVIK.Core;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Deeplink.V1;
using CYDAVIK.OfflineExperience.Data;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using TMPro;
using UnityEngine.UI;

namespace CYDAVIK.OfflineExperience
{
    public class MyDownloadsPageApp : MonoBehaviour
    {
        /// <summary>
        /// Resources path of the prefab that Create instantiates.
        /// </summary>
        private static readonly string PREFAB_NAME = "Prefabs/MyDownloads/MyDownloadsAppArea";

        [SerializeField] private GameObject m_activitiesParent;
        [SerializeField] private Image m_appIcon;
        [SerializeField] private TextMeshProUGUI m_appName;
        
        [SerializeField]
        private Buttons.DonwloadMoreButton m_downloadMoreButton;
        
        /// <summary>
        /// Set only by Create, before Init runs, so the connectivity callback re-checks the button
        /// with the same id that Init used.
        /// </summary>
        private string m_appId;

        private readonly int MAX_ITEMS_PER_ROW = 3;
        private readonly int MIN_TOTAL_ITEMS = 6;

        /// <summary>
        /// Registers the connectivity listener and the button click handler. OnDestroy removes
        /// both, so a destroyed entry gets no further messages.
        /// </summary>
        void Start()
        {
            Transmitter.instance.AddListener<ConnectionChangeStatusSC>(ConnectionChangedCallback);
            
            m_downloadMoreButton.m_onClick += DownloadMore;
        }

        private void ConnectionChangedCallback(ConnectionChangeStatusSC obj)
        {
            CheckDownloadMoreButton(m_appId);
        }

        bool IsConnected()
        {
            return ConnectivityManager.Instance.IsNetworkConnected();
        }
        
        /// <summary>
        /// The button is shown only when the device is online and the id does not contain "zoo".
        /// The check is case-sensitive, so "app.zoo" is hidden and "app.Zoo" is shown. If the
        /// button reference is null, nothing happens.
        /// </summary>
        private void CheckDownloadMoreButton(string appName)
        {
            if (m_downloadMoreButton != null)
            {
                if (IsConnected() && !appName.Contains("zoo"))
                {
                    m_downloadMoreButton.gameObject.SetActive(true);
                }
                else
                {
                    m_downloadMoreButton.gameObject.SetActive(false);
                }
            }
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<ConnectionChangeStatusSC>(ConnectionChangedCallback);
            m_downloadMoreButton.m_onClick -= DownloadMore;
        }

        /// <summary>
        /// Loads the prefab from Resources and instantiates it. The component is added if the
        /// prefab lacks it. m_appId is assigned before Init so that later connectivity callbacks
        /// have an id to check.
        /// </summary>
        public static MyDownloadsPageApp Create(string p_appIconPath, string p_appName, List<OfflineActivityData> p_activitiesList, string p_appId)
        {
            GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(PREFAB_NAME, typeof(GameObject))) as GameObject;
            if (obj.GetComponent<MyDownloadsPageApp>() == null)
            {
                obj.AddComponent<MyDownloadsPageApp>();
            }
            MyDownloadsPageApp item = obj.GetComponent<MyDownloadsPageApp>();
            item.m_appId = p_appId;

            item.Init(p_appIconPath, p_appName, p_activitiesList, p_appId);
            return item;
        }

        /// <summary>
        /// The url parameter receives the app id from Create. It drives both the download-more
        /// check and the deep link opened by the icon.
        /// </summary>
        public void Init(string p_appIconPath, string p_appName, List<OfflineActivityData> p_activitiesList, string url)
        {
            CheckDownloadMoreButton(url);
            
            m_appName.text = p_appName;
            m_appIcon.sprite = Resources.Load<Sprite>(p_appIconPath);
            
            

            int rowCount = 0;
            // A listener is added only when the icon has a Button. Each call to Init adds another
            // listener to it.
            if (m_appIcon.GetComponent<Button>() != null)
            {
                m_appIcon.GetComponent<Button>().onClick.AddListener(() => onDeepLinkClick(url));
            }
        }

        /// <summary>
        /// If the URL scheme is handled and the app is not running in the editor, the deep link is
        /// pushed directly. Otherwise, when online, the swipe parent gate is shown and the market
        /// page opens only if the gate succeeds. When offline, the click does nothing.
        /// </summary>
        void onDeepLinkClick(string m_url)
        {
            if (DeepLinkMessenger.IsUrlSchemeHandled(m_url) && !Application.isEditor)
            {
                DeepLinkMessenger.SerializeAndPushMessage(m_url, null);
            }
            else
            {
                if (ConnectivityManager.Instance.IsNetworkConnected())
                {
                    PopUpUtils.OpenParentGateType(AppPopups.PARENTGATESWIPE,
                        delegate(bool success)
                        {
                            if (success)
                            {
                                DeepLinkMessenger.OpenMarketPage(m_url);
                            }
                        });
                }
            }
        }

        private void DownloadMore()
        {
        }
    }
}
