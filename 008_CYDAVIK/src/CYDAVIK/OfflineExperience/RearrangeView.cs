/*
 * Runs the reorder screen for either apps or favourite activities. SetUpReorderView records the
 * item type and fills the matching grid. Apps come from a bundled JSON list, which is also handed
 * to AppSessionManager, and are ordered by a saved PlayerPrefs order with new apps appended.
 * Activities come only from the saved favourites JSON. Tiles are instantiated in order under the
 * grid's content parent, and their anchored positions are recorded after the frame ends.
 * SaveChanges reads the tiles' child order into PlayerPrefs and marks the view dirty.
 * SaveOrderToServer then sends that order online, or queues it when offline, and calls its
 * completion callback on every path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.AppSession.V1;
using CYDAVIK;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.OfflineExperience.Data;


namespace CYDAVIK.OfflineExperience
{
    /// <summary>
    /// This prefabe contains will contain all objects to be rearranged in
    /// a pagination scroll.
    /// </summary>
    public class RearrangeView : MonoBehaviour
    {
        /// <summary>
        /// Selects the grid, the PlayerPrefs key and the save path. Every switch in this class
        /// treats any other value as APPS.
        /// </summary>
        public enum ItemType
        {
            APPS,
            ACTIVITIES
        }

        /// <summary>
        /// Replaced during setup by the active grid's content parent. Tiles are parented here and
        /// read back from here when saving.
        /// </summary>
        [SerializeField] private GameObject m_contentParent;
        public GameObject ContentParent
        {
            get { return m_contentParent; }
        }

        /// <summary>
        /// Tiles in instantiation order. The list is replaced on every rebuild, and the position
        /// coroutines read it.
        /// </summary>
        private List<GameObject> m_itemList;

        /// <summary>
        /// Holds deep links for apps and activity ids as strings for activities. It is rebuilt by
        /// setup and by each save, and the server save sends its current contents.
        /// </summary>
        private List<string> m_currentOrderList;

        private ItemType m_reorderItemType;

        /// <summary>
        /// Anchored positions of the app tiles after layout, in the same order as m_itemList.
        /// </summary>
        private List<Vector2> m_appPositions;
        public List<Vector2> AppPositions
        {
            get { return m_appPositions; }
        }

        private List<Vector2> m_activityPositions;
        public List<Vector2> ActivityPositions
        {
            get { return m_activityPositions; }
        }

        [SerializeField] private GameObject m_appGrid;
        [SerializeField] private GameObject m_activitiesGrid;
        [SerializeField] private BackgroundController m_backgroundController;

        /// <summary>
        /// The app grid is built only once. Later SetUpApps calls just switch grids and content
        /// parent, whereas activities are rebuilt on every setup.
        /// </summary>
        bool m_appGridInitialized = false;

        /// <summary>
        /// Set by SaveChanges and cleared on enable. When it is false, SaveOrderToServer skips
        /// sending and completes at once.
        /// </summary>
        bool m_isDirty = false;


        /// <summary>
        /// Each time the view is shown, the background switches to reorder mode and the dirty flag
        /// is reset, so a save from an earlier session is not sent again.
        /// </summary>
        private void OnEnable()
        {
            if (m_backgroundController)
            {
                m_backgroundController.ChangeBackgroundColor(BACKGROUND_COLORS.REORDER_MODE);
            }
            m_isDirty = false;
        }

        private void SetUpApps()
        {
            m_activitiesGrid.SetActive(false);
            m_appGrid.SetActive(true);

            // The content parent is reassigned before the early return, so saving after a repeat
            // visit still reads the app grid's tiles.
            m_contentParent = m_appGrid.GetComponent<RearrangeableGrid>().GetContentParent().gameObject;

            if (m_appGridInitialized)
            {
                return;
            }

            TextAsset appInfo = null;
            m_currentOrderList = new List<string>();

            appInfo = Resources.Load<TextAsset>(APPS_DATA_PATH);

            ConstellationAppEnumerateApps payload = JsonConvert.DeserializeObject<ConstellationAppEnumerateApps>(appInfo.text);
            // Wraps the bundled payload in a response marked successful and passes it to
            // AppSessionManager's app-info handler.
            CYDAVIKWebServicesResponse<ConstellationAppEnumerateApps> appResponse = new CYDAVIKWebServicesResponse<ConstellationAppEnumerateApps>() ;
            appResponse.m_success = true;
            appResponse.m_payload = payload;
            AppSessionManager.instance.OnStoreSpecificConstellationGetAppInfo(appResponse);

            // A saved order exists: its entries are used as they are, and apps that are missing
            // from it are added after them.
            if (PlayerPrefs.HasKey(APP_ORDER_KEY) && !string.IsNullOrEmpty(PlayerPrefs.GetString(APP_ORDER_KEY)))
            {
                AppOrderJson orderJson = JsonConvert.DeserializeObject<AppOrderJson>(PlayerPrefs.GetString(APP_ORDER_KEY));
                foreach (string orderName in orderJson.m_apps)
                {
                    m_currentOrderList.Add(orderName);
                }
                // Appends apps that are missing from the saved order. For example, saved ["b","a"]
                // with payload [a,b,c] gives ["b","a","c"]. Saved names that are not in the
                // payload stay in the list but get no tile, because tiles are matched against the
                // payload.
                foreach (EnumeratedApp app in payload.m_apps)
                {
                    if (!m_currentOrderList.Contains(app.m_deep_link))
                    {
                        m_currentOrderList.Add(app.m_deep_link);
                    }
                }

                // No save happens on this path, so apps appended here are persisted only when
                // SaveChanges is next called.
                InstatianteAppObjectsInOrder(payload.m_apps);;
            }
            else
            {
                foreach (EnumeratedApp app in payload.m_apps)
                {
                    m_currentOrderList.Add(app.m_deep_link);
                }

                InstatianteAppObjectsInOrder(payload.m_apps);
                // First visit: the default order is written immediately. This also marks the view
                // dirty, so a following SaveOrderToServer sends it.
                SaveChanges();
            }


            // Created after the position coroutine starts. This still works because the coroutine
            // adds entries only at the end of the frame.
            m_appPositions = new List<Vector2>();

            m_appGridInitialized = true;

        }

        /// <summary>
        /// Rebuilt on every call, with new position and order lists. If no saved favourites exist,
        /// or the JSON deserializes to null, the order list stays empty and no tiles are built.
        /// </summary>
        private void SetUpActivities()
        {
            m_appGrid.SetActive(false);
            m_activitiesGrid.SetActive(true);

            m_activityPositions = new List<Vector2>();

            m_contentParent = m_activitiesGrid.GetComponent<RearrangeableGrid>().GetContentParent().gameObject;
            m_currentOrderList = new List<string>();

            if (PlayerPrefs.HasKey(ACTIVITY_ORDER_KEY) && !string.IsNullOrEmpty(PlayerPrefs.GetString(ACTIVITY_ORDER_KEY)))
            {
                FavoriteActivitiesJson orderJson = JsonConvert.DeserializeObject<FavoriteActivitiesJson>(PlayerPrefs.GetString(ACTIVITY_ORDER_KEY));
                if (orderJson != null)
                {
                    foreach (OfflineActivityData orderData in orderJson.m_favorites)
                    {
                        m_currentOrderList.Add(orderData.m_activityInfo.m_id.ToString());
                    }
                    InstatianteActivitiesInOrder(orderJson.m_favorites);
                }
                else
                {
                    Debug.Log("Favorite activities order JSon not found!");
                }
            }
        }


        /// <summary>
        /// The type is stored first because every later save and server call switches on it.
        /// </summary>
        public void SetUpReorderView(ItemType p_type)
        {
            m_reorderItemType = p_type;
            Track();
            switch (p_type)
            {
                case ItemType.APPS:
                    SetUpApps();
                    break;
                case ItemType.ACTIVITIES:
                    SetUpActivities();
                    break;
                default:
                    SetUpApps();
                    break;
            }
        }

        GameObject InstantiateActivityObject(OfflineActivityData p_activity)
        {
            GameObject ret = RearrangeActivityObject.Create(p_activity).gameObject;
            // worldPositionStays is false, so the tile keeps its prefab local layout under the
            // grid instead of preserving its world position.
            ret.transform.SetParent(m_contentParent.transform, false);
            return ret;
        }

        GameObject InstantiateAppObject(string p_name, string p_iconPath, string p_iconText)
        {
            GameObject obj = RearrangeAppObject.Create(p_name, p_iconPath, p_iconText).gameObject;
            obj.transform.SetParent(m_contentParent.transform, false);
            return obj;
        }

        /// <summary>
        /// The order list drives placement. Each entry gets a tile for every payload app with that
        /// deep link, and payload apps that are not in the order list get none.
        /// </summary>
        private void InstatianteAppObjectsInOrder(List<EnumeratedApp> p_list)
        {
            m_itemList = null;
            m_itemList = new List<GameObject>();

            if (m_currentOrderList != null)
            {
                //Organize placement by order list
                foreach (string orderName in m_currentOrderList)
                {
                    foreach (EnumeratedApp app in p_list)
                    {
                        if (app.m_deep_link == orderName)
                        {
                            m_itemList.Add(
                                InstantiateAppObject(
                                    app.m_deep_link,
                                    app.m_icon_path,
                                    app.m_app_label)
                                    );
                        }
                    }
                }
            }
            StartCoroutine(StoreAppPositions());
        }

        /// <summary>
        /// Waits for the end of the frame so that the layout has placed the tiles before their
        /// positions are read. Entries are appended, not cleared.
        /// </summary>
        IEnumerator StoreAppPositions()
        {
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < m_itemList.Count; i++)
            {
                m_appPositions.Add(m_itemList[i].GetComponent<RectTransform>().anchoredPosition);
            }
        }

        IEnumerator StoreActivityPositions()
        {
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < m_itemList.Count; i++)
            {
                m_activityPositions.Add(m_itemList[i].GetComponent<RectTransform>().anchoredPosition);
            }
        }

        private void DeleteAllGridNodes()
        {
            m_activitiesGrid.GetComponent<RearrangeableGrid>().DeleteAllNodes();
        }

        private void UpdateGrid(int nodes)
        {
            m_activitiesGrid.GetComponent<RearrangeableGrid>().UpdateRearrangeableGrid(nodes);
        }

        /// <summary>
        /// Grid nodes are cleared before the tiles are built, and the grid is then resized to the
        /// number of tiles created.
        /// </summary>
        private void InstatianteActivitiesInOrder(List<OfflineActivityData> p_list)
        {
            m_itemList = null;
            m_itemList = new List<GameObject>();
            DeleteAllGridNodes();

            if (m_currentOrderList != null)
            {
                //Organize placement by order list
                foreach (string orderId in m_currentOrderList)
                {
                    // Ids are compared as strings. An id that appears twice in the saved
                    // favourites yields four tiles, because each order entry matches both data
                    // entries.
                    foreach (OfflineActivityData data in p_list)
                    {
                        if (data.m_activityInfo.m_id.ToString() == orderId)
                        {
                            m_itemList.Add(InstantiateActivityObject(data));
                        }
                    }
                }
            }
            UpdateGrid(m_itemList.Count);
            StartCoroutine(StoreActivityPositions());
        }


        /// <summary>
        /// This "Save button will save acordingly to what's on view (Apps or Actvities).
        /// </summary>
        public void SaveChanges()
        {
            // The view is marked dirty on every call, even when the order has not changed.
            m_isDirty = true;

            switch (m_reorderItemType)
            {
                case ItemType.APPS:
                    SaveAppChanges();
                    break;
                case ItemType.ACTIVITIES:
                    SaveActivityChanges();
                    break;
                default:
                    SaveAppChanges();
                    break;
            }
        }

        /// <summary>
        /// GetComponentsInChildren returns active tiles in hierarchy order, so sibling order after
        /// rearranging becomes the saved order. Ids go into m_currentOrderList for the server, and
        /// full data goes into PlayerPrefs.
        /// </summary>
        public void SaveActivityChanges()
        {
            m_currentOrderList = null;
            m_currentOrderList = new List<string>();

            RearrangeActivityObject[] orderedActivities = m_contentParent.GetComponentsInChildren<RearrangeActivityObject>();
            List<OfflineActivityData> orderList = new List<OfflineActivityData>();

            foreach (RearrangeActivityObject activityObj in orderedActivities)
            {
                m_currentOrderList.Add(activityObj.GetInfo().m_activityInfo.m_id.ToString());
                orderList.Add(activityObj.GetInfo());
            }

            // The favourites object built here is stored in PlayerPrefs along with the order list
            // update.
            FavoriteActivitiesJson favActivitiesJson = new FavoriteActivitiesJson();
            favActivitiesJson.m_favorites = orderList;
            PlayerPrefs.SetString(ACTIVITY_ORDER_KEY, JsonConvert.SerializeObject(favActivitiesJson));
            PlayerPrefs.Save();
        }
        
        /// <summary>
        /// The callback is stored before anything else because both the online and offline paths
        /// finish through m_onSavedOnServer. The dirty flag is not cleared here.
        /// </summary>
        public void SaveOrderToServer(System.Action p_onComplete)
        {
            m_onSavedOnServer = p_onComplete;
            
            if (!m_isDirty)
            {
                p_onComplete();
                return;
            }

            switch (m_reorderItemType)
            {
                case ItemType.APPS:
                    SaveAppsChangesOnServer();
                    break;
                case ItemType.ACTIVITIES:
                    SaveActivityChangesOnServer();
                    break;
                default:
                    SaveAppsChangesOnServer();
                    break;
            }
        }

        /// <summary>
        /// Online, the progress indicator is shown and the completion callback waits for
        /// OnOrderSaved. Offline, the order goes to OfflineEventsManager and the completion
        /// callback runs immediately.
        /// </summary>
        void SaveAppsChangesOnServer()
        {
            if (ConnectivityManager.Instance.IsNetworkConnected())
            {
                UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                OfflineExperienceWebServices.instance.SetAppsOrder(
                    m_currentOrderList,
                    OnOrderSaved
                );
            } else
            {
                OfflineEventsManager.instance.SendSetAppOrder(m_currentOrderList);
                m_onSavedOnServer();
            }
        }

        /// <summary>
        /// Converts the string ids back to ints before sending; for example, "42" becomes 42. The
        /// offline path queues the same int list.
        /// </summary>
        void SaveActivityChangesOnServer()
        {
            List<int> orderAsInt = new List<int>();
            foreach (var activityStr in m_currentOrderList)
            {
                orderAsInt.Add(activityStr.ToInt());
            }

            if (ConnectivityManager.Instance.IsNetworkConnected())
            {
                UI.V1.LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                OfflineExperienceWebServices.instance.SetFavoritesOrder(
                    orderAsInt,
                    OnOrderSaved
                );
            }
            else
            {
                OfflineEventsManager.instance.SendSetFavoritesOrder(orderAsInt);
                m_onSavedOnServer();
            }
        }
        
        System.Action m_onSavedOnServer;

        void OnOrderSaved(CYDAVIKWebServicesResponse<Payload> response)
        {
            // The callback is called whether the save succeeds or fails, so the caller is told that
            // it finished.
            if (response.m_success)
            {
                Debug.Log("Setting order SUCCESS!");
                m_onSavedOnServer();
            }
            else
            {
                Debug.Log("Set order FAILED!");
                m_onSavedOnServer();
            }
        }

        /// <summary>
        /// Collects the m_name deep link of each active tile in hierarchy order. It stores them as
        /// an array under APP_ORDER_KEY, the same format that SetUpApps reads back.
        /// </summary>
        public void SaveAppChanges()
        {
            m_currentOrderList = null;
            m_currentOrderList = new List<string>();

            RearrangeAppObject[] orderedApps = m_contentParent.GetComponentsInChildren<RearrangeAppObject>();

            foreach (RearrangeAppObject activityObj in orderedApps)
            {
                m_currentOrderList.Add(activityObj.m_name);
            }

            AppOrderJson appOrderJson = new AppOrderJson();
            appOrderJson.m_apps = m_currentOrderList.ToArray();
            PlayerPrefs.SetString(APP_ORDER_KEY, JsonConvert.SerializeObject(appOrderJson));
            PlayerPrefs.Save();
        }

        public bool IsDirty()
        {
            return m_isDirty;
        }

        //============================================================================
        //Analytics
        //============================================================================
        readonly string APPS_PAGE_KEY = "rearrange_view_apps";
        readonly string ACTIVITIES_PAGE_KEY = "rearrange_view_activities";
        void Track()
        {
            string screenName = string.Empty;

            if (m_reorderItemType == ItemType.ACTIVITIES)
            {
                screenName = ACTIVITIES_PAGE_KEY;
            }
            else
            {
                screenName = APPS_PAGE_KEY;
            }
        }

        /// <summary>
        /// The two keys are shared by the setup reads and the save writes. Changing either one
        /// stops previously saved orders from being found.
        /// </summary>
        readonly string APPS_DATA_PATH = "Data/apps_android";
        readonly string APP_ORDER_KEY = "AppOrderJSon";
        readonly string ACTIVITY_ORDER_KEY = "FavoriteOrderJSon";

    }

}
