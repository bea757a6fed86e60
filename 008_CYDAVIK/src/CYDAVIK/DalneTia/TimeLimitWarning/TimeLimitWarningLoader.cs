/*
 * Loads the time-limit warning prefab from the bundle storage and hands it to the base loader as a
 * TimeLimitWarning controller. Start keeps the newest loader and sets the additional-content path
 * before requesting the prefab. On success the callback adds a CanvasScaleAutoResizer after the
 * controller is set up; on failure it logs the bundle name and stops.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;

using UnityEngine;

namespace CYDAVIK.DalneTia.TimeLimitWarning
{
    public class TimeLimitWarningLoader : BasePageLoader
    {
        public static TimeLimitWarningLoader instance { get; private set; }

        public static readonly string PREFAB_NAME = "TimeLimitWarningUI";
        public static readonly string ASSET_ADDITIONAL_CONTENT = "TimeLimitWarningUI/TimeLimitWarningUIAdditionalContent";

        private void Start()
        {
            // Here the newer loader replaces the older one, whereas in TimeLimitWarning the first
            // instance is kept.
            if (instance != null)
            {
                Destroy(instance.gameObject);
            }

            instance = this;

            DontDestroyOnLoad(gameObject);

            m_additionalContentJson = ASSET_ADDITIONAL_CONTENT;

            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this, false, false, AssetSourceType.REGULAR, false);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (isSuccess == false || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }

            InitControllerOfType<TimeLimitWarning>(obj);

            obj.AddComponent<CanvasScaleAutoResizer>();
        }
    }
}
