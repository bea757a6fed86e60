using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using UnityEngine;
using AssetBundleRequest = CYDAVIK.Assets.V2.AssetBundleRequest;

namespace CYDAVIK.JustForMe.V1
{
    /// <summary>
    /// JustForMePageLoader
    /// </summary>
    public class JustForMePageLoader : DynamicBasePageLoader
    {

        /// <summary>
        /// Prefab
        /// </summary>
        public static readonly string PREFAB_NAME_MAIN = "Pages/JustForMe";
        /// <summary>
        /// Panel Prefab
        /// </summary>
        public const string PREFAB_NAME_PANEL = "Pages/JustForMe/Panel";
        /// <summary>
        /// Prefab
        /// </summary>
        public const string PREFAB_NAME_ACTIVITY = "Pages/JustForMe/Activity";
        /// <summary>
        /// Prefab
        /// </summary>
        public const string PREFAB_NAME_APPBUTTON = "Pages/JustForMe/AppButton";

        /// <summary>
        /// Controlller set on load to use its init function
        /// </summary>
        private JustForMePage m_controller;
        /// <summary>
        /// Temp container for child panel
        /// </summary>
        private GameObject m_prefabPanel;
        /// <summary>
        /// Temp container for activity
        /// </summary>
        private GameObject m_prefabActicity;
        /// <summary>
        /// Temp container for app button
        /// </summary>
        private GameObject m_prefabAppButton;

        /// <summary>
        /// Counts down once per successful prefab callback; four requests are made in Start, so
        /// init runs only after all four succeed. A failed load never decrements, so the page stays
        /// uninitialised.
        /// </summary>
        private int uniquePrefabsNeeded = 4;

        /// <summary>
        /// Loads page
        /// </summary>
        void Start()
        {
            // Cleared before any load starts so the base loader does not carry over content from a
            // previous page.
            m_additionalContentJson = string.Empty;
            Debug.Log("JustForMe Page Loading");
            Transmitter.instance.Send(new ChangeShellPanelSC(false));

            // The main UI is requested with different flags from the three child prefabs, which
            // are templates handed to the controller rather than shown directly.
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME_MAIN, OnGetMainUI, null, this, false, false, AssetSourceType.REGULAR, false);
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME_PANEL, OnGetPrefabPanel, null, this, false, true, AssetSourceType.REGULAR, false);
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME_ACTIVITY, OnGetVideoPrefabActivity, null, this, false, true, AssetSourceType.REGULAR, false);
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME_APPBUTTON, OnGetPrefabAppButton, null, this, false, true, AssetSourceType.REGULAR, false);
        }

        /// <summary>
        /// attaches controller
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="obj"></param>
        /// <param name="info"></param>
        public void OnGetMainUI(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }

            // Kept so LoadsComplete can pass the prefabs to this controller; the callbacks may
            // arrive in any order.
            m_controller = InitControllerOfType<JustForMePage>(obj);
            PrefabLoaded();
        }

        /// <summary>
        /// panel assigned!
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="obj"></param>
        /// <param name="info"></param>
        public void OnGetPrefabPanel(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            // On failure the counter is not decremented, so LoadsComplete never runs and this
            // loader is never destroyed.
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }

            m_prefabPanel = obj;
            PrefabLoaded();
        }

        /// <summary>
        /// activity assigned!
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="obj"></param>
        /// <param name="info"></param>
        public void OnGetVideoPrefabActivity(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }

            m_prefabActicity = obj;
            PrefabLoaded();
        }
        
        /// <summary>
        /// app button assigned!
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="obj"></param>
        /// <param name="info"></param>
        public void OnGetPrefabAppButton(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {

            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }

            m_prefabAppButton = obj;
            PrefabLoaded();
        }

        /// <summary>
        /// Called when one prefab is finished loading,
        /// waits for all to be loaded before starting startup
        /// </summary>
        private void PrefabLoaded()
        {
            // Example: four callbacks take the count 4, 3, 2, 1, 0, and init fires on the last;
            // duplicate callbacks would also count.
            uniquePrefabsNeeded--;
            Debug.Log("remaining prefabs needed = " + uniquePrefabsNeeded);
            if (uniquePrefabsNeeded < 1)
            {
                LoadsComplete();
            }
        }

        /// <summary>
        /// All prefabs loaded, begin startup
        /// </summary>
        private void LoadsComplete()
        {
            // Init must run before the references are dropped and this object is destroyed; the
            // controller takes ownership of the prefabs.
            m_controller.Init(m_prefabPanel, m_prefabActicity, m_prefabAppButton);
            m_prefabPanel = null;
            m_prefabActicity = null;
            m_controller = null;
            m_prefabAppButton = null;
            // The loader only exists to assemble the page, so it removes itself once the
            // controller has everything.
            Destroy(gameObject);
        }
    }
}
