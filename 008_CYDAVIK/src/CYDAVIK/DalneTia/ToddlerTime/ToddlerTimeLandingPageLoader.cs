/*
 * Sets the page's additional content path, then loads the ToddlerTime compound UI prefab from
 * bundle storage and sets it up with a ToddlerTimeLandingPage controller. If loading fails, it
 * logs the bundle name (or "null") and does nothing more.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.ToddlerTime
{
    public class ToddlerTimeLandingPageLoader : BasePageLoader
    {
        public static readonly string PREFAB_NAME = "Pages/ToddlerTimeCompoundUI";
        public static readonly string ADDITIONAL_CONTENT_NAME = "ToddlerTime/ToddlerTimeAdditionalContent";

        // Use this for initialization
        private void Start()
        {
            // This is set before the request, so it is already in place when the controller is set
            // up in the callback.
            m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

            Assets.V2.BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
        }

        public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, Assets.V2.AssetBundleRequest info)
        {
            // A reported success still fails if no object came back.
            if (!isSuccess || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
                return;
            }
            else
            {
                InitControllerOfType<ToddlerTimeLandingPage>(obj);
            }
        }
    }
}
