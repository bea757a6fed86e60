/*
 * Loads the animal page and reloads it for another animal. Start takes the animal id from the
 * scene's navigation parameters, and a ChangeAnimalPageSC received through the Transmitter
 * replaces that id later. LoadPage reads the animal's info and an animal list from the data cache,
 * then requests the asset list keyed by "animal_pages_" plus the id. When the list arrives, the
 * audio map is stored and the page UI is either instantiated or reused and set up with the current
 * id, list, info and audio. The listener is added in Awake and removed in OnDestroy, so commands
 * stop once the loader is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.Pages.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;


namespace CYDAVIK.DalneTia.AnimalPages {
	public class AnimalPageLoader : DynamicBasePageLoader {
		public static readonly string ASSET_BUNDLE_KEY = "AnimalPageUI";
		public static readonly string PREFAB_NAME = "Pages/AnimalPageUI";

		const string ADDITIONAL_JSON_FILENAME = "_additional_json";
		const string ANIMAL_INFO_ENDPOINT = "animal_get_info";
		const string ASSETS_KEY = "animal_pages_";

		private Dictionary<string, string> m_audioAssets = new Dictionary<string, string>();
		private string m_id;
		private AnimalInfo m_animalInfo;
		private List<string> m_animalList;
		
		protected override void Awake() {
			base.Awake();
			Transmitter.instance.AddListener<ChangeAnimalPageSC>(HandleSC);
		}
		
		protected override void OnDestroy() {
			Transmitter.instance.RemoveListener<ChangeAnimalPageSC>(HandleSC);
			base.OnDestroy();
		}

		void Start() {
			m_id = SceneLoader.instance.navigateParameters["id"];

			LoadPage();
		}

		public void HandleSC(ChangeAnimalPageSC command) {
			m_id = command.m_parameters["id"];
			
			LoadPage();
		}

		private void LoadPage() {

			m_animalInfo = (MWSDataCache.instance as ELAMWSDataCache).GetAnimalInfo(m_id);
			if (m_animalInfo == null) {
				Debug.LogError("Cannot load animal page without animal info");
				return;
			}

			// The flag is true only when the section is exactly "farm". Every other value,
			// including null, asks for the non-farm list.
			m_animalList = (MWSDataCache.instance as ELAMWSDataCache).GetAnimalEnumerate(m_animalInfo.m_section == "farm" ? true : false);

			WebservicesAssets.Get<CYDAVIKWebServicesResponse<GetAssetsPayload>>(ASSETS_KEY + m_id, DownloadAudioAssets, OnGetAssetsFailed);
		}

		protected void OnGetAssetsFailed() {
			Debug.LogError("Failed to get assets for AnimalPageLoader");
		}

		private void DownloadAudioAssets(CYDAVIKWebServicesResponse<GetAssetsPayload> data) {
			// If the payload is null or lacks the key, the earlier audio map is kept and the page
			// is still built. On the first load that map is empty.
			if (data.m_payload != null && data.m_payload.m_assets.ContainsKey(ASSETS_KEY + m_id)) {
				m_audioAssets = data.m_payload.m_assets[ASSETS_KEY + m_id];
			}
			else {
				Debug.LogError("Could not download assets list from GetAssets, using key: " + ASSETS_KEY + m_id);
			}

			m_additionalContentJson = m_id + ADDITIONAL_JSON_FILENAME;
			m_mainUIAssetSource = AssetSourceType.RESOURCES_ALWAYS_IN_BUILD;
			// The prefab is instantiated only on the first load. Later loads reuse the existing
			// AnimalPage and set it up again with the new id.
			if (m_gameObjectInstance == null) {
				BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this, false, false);
			}
			else {
				AnimalPage animalPage = m_gameObjectInstance.GetComponent<AnimalPage>();
				SetupPage(animalPage);
				ExtractAdditionalAssets();
			}
		}

		public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info) {
			if (isSuccess == false || obj == null) {
				Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + this.GetType().Name);
				return;
			}
			AnimalPage animalPage = InitControllerOfType<AnimalPage>(obj);
			SetupPage(animalPage);
		}

		private void SetupPage(AnimalPage page) {
			page.Initialize(m_id);
			page.SetAnimalInfo(m_animalList, m_animalInfo);
			page.SetAudioMap(m_audioAssets);
			page.SetBundleName(ASSET_BUNDLE_KEY);
		}
	}
}
