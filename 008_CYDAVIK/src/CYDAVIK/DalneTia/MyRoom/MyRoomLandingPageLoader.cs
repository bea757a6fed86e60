/*
 * Picks the My Room page prefab by screen aspect: the 16x9 layout for 16:10, 16:9 and 19:9, and
 * the 4x3 layout for anything else. The prefab is then instantiated through bundle storage, and
 * MyRoomLandingPage is attached to it as its controller.
 */
namespace CYDAVIK.DalneTia.MyRoom
{
	using CYDAVIK.Assets.V2;
	using CYDAVIK.Core.V1.Settings;
	using UnityEngine;

	public class MyRoomLandingPageLoader : BasePageLoader
	{
		readonly string PREFAB_NAME_4x3 = "Pages/MyRoomUI_4x3";
		readonly string PREFAB_NAME_ALT_16x9 = "Pages/MyRoomUI_16x9";
		readonly string GAMEOBJECT_NAME = "MyRoomUI";
		readonly string ADDITIONAL_CONTENT_NAME = "MyRoom/MyRoomAdditionalContent";

		void Start()
		{
			string pageName = PREFAB_NAME_4x3;

			if (QualityManager.GetAspect(null) == AspectRatio.WIDE_16_10 ||
				QualityManager.GetAspect(null) == AspectRatio.WIDE_16_9 ||
				QualityManager.GetAspect(null) == AspectRatio.WIDE_19_9)
			{
				pageName = PREFAB_NAME_ALT_16x9;
			}

			m_additionalContentJson = ADDITIONAL_CONTENT_NAME;

			BundleStorage.instance.GetInstantiatedGameObject(pageName, OnGetInstantiatedGameObject, null, this, false, false, AssetSourceType.REGULAR, false);
		}

		public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			// On failure nothing is created; the error names the bundle when request info is
			// present.
			if (!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + this.GetType().Name);
				return;//bundle not loaded
			}

			obj.name = GAMEOBJECT_NAME;
			InitControllerOfType<MyRoomLandingPage>(obj);
		}
	}
}
