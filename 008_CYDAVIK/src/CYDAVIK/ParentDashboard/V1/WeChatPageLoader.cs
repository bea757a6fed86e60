/*
 * Chooses the tablet or phone WeChat prefab by device type and loads it through the bundle
 * storage. On success it sets the object up as a WeChatPage controller, moves it under a container
 * found by name and calls Initialize, which leaves the page hidden until Show is called.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Settings;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    public class WeChatPageLoader : BasePageLoader
    {
        private readonly string PHONE_PREFAB_NAME = "WeChat_PopUp_phone";
        private readonly string TABLET_PREFAB_NAME = "WeChat_PopUp_tablet";

        const string PARENT_OBJ_NAME = "ParentDashboardWeChatContainer";

        private void Start()
        {
            string prefabName = string.Empty;
            // Every device type other than TABLET gets the phone prefab.
            if (QualityManager.GetDeviceType() == HandheldType.TABLET)
            {
                prefabName = TABLET_PREFAB_NAME;
            }
            else
            {
                prefabName = PHONE_PREFAB_NAME;
            }

            BundleStorage.instance.GetInstantiatedGameObject(prefabName, OnGetInstantiatedGameObject, null, this, false, false, AssetSourceType.REGULAR, false);
        }

        private void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (isSuccess == false || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + name);
                return;
            }

            InitControllerOfType<WeChatPage>(obj);

            GameObject parentContainer = GameObject.Find(PARENT_OBJ_NAME);
            // If no object named ParentDashboardWeChatContainer exists, the page stays where it
            // was instantiated.
            if (parentContainer != null)
            {
                obj.transform.SetParent(parentContainer.transform);
            }

            obj.GetComponent<WeChatPage>().Initialize();
        }
    }
}
