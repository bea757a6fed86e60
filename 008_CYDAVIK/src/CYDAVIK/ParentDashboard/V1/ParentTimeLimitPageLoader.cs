/*
 * Loads the time-limit settings prefab that matches the device type, attaches a
 * ParentSettingsTimeLimitPage controller to it and shows the page. Init runs from Start after
 * Awake has published the static instance. The bundle callback creates the controller, and a
 * coroutine calls ShowPage once the controller exists.
 */
using System.Collections;
using CYDAVIK.Assets.V2;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentTimeLimitPageLoader : BasePageLoader
    {
        private readonly string PREFAB_NAME_PREFIX = "SettingsTimeLimit_";
        
        private readonly string PREFAB_NAME_SUFFIX_PHONE = "Phone",
                                PREFAB_NAME_SUFFIX_TABLET = "Tablet";
        
        private readonly string ADDITIONAL_CONTENT_NAME = "ParentDashboardSettings/ParentSettingsTimeLimitAdditionalContent";
        
        private ParentSettingsTimeLimitPage m_page;
        public static ParentTimeLimitPageLoader instance { get; private set; }

        protected override void Awake()
        {
            instance = this;
            base.Awake();
        }

        private void Start()
        {
            Init();
        }

        public void Init()
        {
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
            string prefabFileName;
            // Only the phone/tablet split matters here; a phone, for example, gives
            // SettingsTimeLimit_Phone.
            if (Core.V1.Settings.QualityManager.GetDeviceType() == Core.V1.Settings.HandheldType.PHONE)
            {
                prefabFileName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_PHONE;
            }
            else
            {
                prefabFileName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_TABLET;
            }
            BundleStorage.instance.GetInstantiatedGameObject(prefabFileName, OnGetInstantiatedGameObject);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                Debug.LogError(
                    $"Can not load object {(info != null ? info.bundleName : "null")}" +
                        $"in class {GetType().Name}");

                return;
            }

            m_page = InitControllerOfType<ParentSettingsTimeLimitPage>(obj);

            StartCoroutine(LoadPage());
        }

        private IEnumerator LoadPage()
        {
            // m_page is normally set just before this coroutine starts, so the loop ends at once;
            // if InitControllerOfType returned null, it polls every frame until m_page is set.
            while (m_page == null)
                yield return null;

            m_page.ShowPage(true);
        }
    }
}
