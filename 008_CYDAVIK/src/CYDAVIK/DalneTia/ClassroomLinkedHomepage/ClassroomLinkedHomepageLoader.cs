/*
 * Instantiates the classroom-linked home page prefab and makes ClassroomLinkedHomepage its
 * controller. When BundleStorage.instance is null at Start, nothing loads and no retry is made.
 */
using UnityEngine;
using CYDAVIK.Pages.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Scenes;


namespace CYDAVIK.DalneTia.ClassroomLinkedHomepage {
	public class ClassroomLinkedHomepageLoader : BasePageLoader {
		public static readonly string PREFAB_NAME = "Pages/ClassroomLinkedAccountUI";

		void Start() {
			if (BundleStorage.instance != null) {
				BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject);
			}
		}

		public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info) {
			if (isSuccess == false || obj == null) {
				Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
				return;
			}
			InitControllerOfType<ClassroomLinkedHomepage>(obj);
		}
	}
}
