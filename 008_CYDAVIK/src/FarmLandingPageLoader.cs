/*
 * Loads the farm landing page. Awake shows a progress indicator tagged FarmLoader, then starts a
 * coroutine that waits one frame and then waits for the farm UI prefab from bundle storage. On
 * success, the callback makes a FarmLandingPage its controller and parents it under the loader. It
 * then names the page and adds a PersistentScene, then hides the indicator.
 */
using UnityEngine;
using CYDAVIK.Pages.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Scenes;
using System.Collections;
using CYDAVIK.UI.V1;

public class FarmLandingPageLoader : BasePageLoader {

	const string _prefabName = "Pages/FarmUI";
	const string _analyticsAdditionalFIlename = "farmlanding_additional_content";
	
	public string GetPersistentSceneName() {
		return "FarmIntro";
	}

	public IEnumerator WaitForStartPersistentScene() {
		yield return null;
		yield return BundleStorage.instance.WaitForGameObject(_prefabName, OnGetInstantiatedGameObject);
	}

	protected override void Awake() {
		base.Awake();
		LoadingIndicatorHandler.instance.ShowProgressIndicator(true, "FarmLoader");
		ManualLoad();
	}

	public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info) {
		if (isSuccess == false || obj == null) {
			Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
			return;
		}
		
        m_additionalContentJson = _analyticsAdditionalFIlename;

		FarmLandingPage landingPage = InitControllerOfType<FarmLandingPage>(obj);
		landingPage.transform.SetParent(this.transform);

		PersistentScene persistentScene = landingPage.gameObject.AddComponent<PersistentScene>();
		// The object name and the PersistentScene prefab name both come from
		// GetPersistentSceneName, so they always match.
		landingPage.name = GetPersistentSceneName();
		persistentScene.prefabName = landingPage.name;

		LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "FarmLoader");
	}

	private void ManualLoad() {
		StartCoroutine(WaitForStartPersistentScene());
	}
}
