/*
 * On Start, sets the farm map's additional-content JSON name and a resources-in-build UI source.
 * It then requests the farm map prefab and makes a FarmMapPage its controller. A failed load only
 * logs an error.
 */
using UnityEngine;
using CYDAVIK.Pages.V1;
using CYDAVIK.Assets.V2;


namespace CYDAVIK.DalneTia.Farm
{
	public class FarmMapPageLoader : DynamicBasePageLoader
	{
		public static readonly string PREFAB_NAME = "Pages/FarmMapUI";

		private const string ADDITIONAL_JSON_FILENAME = "farmmap_additional_json";

		void Start()
		{
			m_additionalContentJson = ADDITIONAL_JSON_FILENAME;
			m_mainUIAssetSource = AssetSourceType.RESOURCES_ALWAYS_IN_BUILD;
			BundleStorage.instance.GetInstantiatedGameObject (PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
		}

		public void OnGetInstantiatedGameObject (bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			if (isSuccess == false || obj == null)
			{
				Debug.LogError ("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType ().Name);
				return;
			}

			FarmMapPage farmMapPage = InitControllerOfType<FarmMapPage>(obj);
		}
	}
}
