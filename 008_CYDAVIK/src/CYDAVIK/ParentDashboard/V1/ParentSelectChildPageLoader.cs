/*
 * Loads the settings child-selection page. Start shows a progress indicator with a 10-second
 * timeout and calls Init, which sets the additional-content path and asks BundleStorage for the
 * phone or tablet prefab. The callback makes the object fully opaque, passes it to
 * InitControllerOfType<ParentSettingsSelectChildPage>, and hides the indicator under the same key.
 */
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;
using UnityEngine;
using AssetBundleRequest = CYDAVIK.Assets.V2.AssetBundleRequest;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentSelectChildPageLoader : BasePageLoader
    {
        private const string _prefabNamePrefix = "SettingsSelectChild_";
        private const string _prefabNameSuffixPhone = "Phone";
        private const string _prefabNameSuffixTablet = "Tablet";
        private const string _additionalContentName = "ParentDashboardSettings/ParentSettingsSelectChildAdditionalContent";

        /// <summary>
        /// Set in Awake, so it points at the most recently awakened loader.
        /// </summary>
        public static ParentSelectChildPageLoader Instance { get; private set; }

        protected override void Awake()
        {
            Instance = this;
            base.Awake();
        }

        private void Start()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicatorWithTimeout("ParentSettingsSelectChildPage", 10.0f);
            Init();
        }

        public void Init()
        {
            // Set before the prefab request, so it is in place when the callback runs
            // InitControllerOfType.
            m_additionalContentJson = _additionalContentName;
            var prefabName = QualityManager.GetDeviceType() == HandheldType.PHONE ? _prefabNamePrefix + _prefabNameSuffixPhone : _prefabNamePrefix + _prefabNameSuffixTablet;

            BundleStorage.instance.GetInstantiatedGameObject(prefabName, OnGetInstantiatedGameObject);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            // On failure it logs the bundle name and returns, leaving the progress indicator to
            // end by its 10-second timeout.
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + " in class " + GetType().Name);
                return;
            }
            var cg = obj.GetComponent<CanvasGroup>();
            if (cg != null)
            {
                // Forces the loaded page fully visible whatever alpha the prefab was saved with.
                cg.alpha = 1.0f;
            }
            InitControllerOfType<ParentSettingsSelectChildPage>(obj);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "ParentSettingsSelectChildPage");
        }
    }
}
