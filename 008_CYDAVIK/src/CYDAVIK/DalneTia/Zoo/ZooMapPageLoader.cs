/*
 * Loads the zoo map page prefab from BundleStorage on Start and, on success, initializes it as a
 * ZooMapPage controller. A failed load logs the bundle name and stops without creating a
 * controller. The additional-content name and main UI source are set before the request.
 */
using UnityEngine;

using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.Zoo
{
    public class ZooMapPageLoader : DynamicBasePageLoader
    {

        public static readonly string PREFAB_NAME = "Pages/ZooMapUI";
        private const string ADDITIONAL_JSON_FILENAME = "zoomap_additional_json";

        private void Start()
        {
            m_additionalContentJson = ADDITIONAL_JSON_FILENAME;
            m_mainUIAssetSource = AssetSourceType.RESOURCES_ALWAYS_IN_BUILD;
            // The callback is OnGetInstantiatedGameObject, which receives the success flag, the
            // instantiated object and the request info.
            BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this, false, false, AssetSourceType.REGULAR, false);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (!isSuccess || obj == null)
            {
                // info may be null, so the log falls back to the text "null" instead of a bundle
                // name.
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }
            
            InitControllerOfType <ZooMapPage>(obj);
        }
    }
}
