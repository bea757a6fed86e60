using CYDAVIK.Assets.V2;

namespace CYDAVIK.DalneTia.MyStats
{
	/// <summary>
	/// Loads the pages which shows what the user has accomplished in the app.
	/// </summary>
	public class MyStatsLandingPageLoader : BasePageLoader
	{
		/// <summary>
		/// Path to the prefab file with all the data.
		/// </summary>
		private readonly string PREFAB_NAME = "Pages/MyStatsUI";

		/// <summary>
		/// Path to the Json file that holds most of the text information.
		/// </summary>
		private readonly string ADDITIONAL_CONTENT_NAME = "MyStats/MyStatsAdditionalContent";

		/// <summary>
		/// Start load call from Flow Manager.
		/// </summary>
		private void Start()
		{
			// Must be assigned before loading so the base loader can read the additional content
			// with the page.
			m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
			BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this, false, false, AssetSourceType.REGULAR, false);
		}

		public void OnGetInstantiatedGameObject(bool isSuccess, UnityEngine.GameObject obj, AssetBundleRequest info)
		{
			// On failure the page is never created and only an error is logged.
			if (!isSuccess || obj == null)
			{
				UnityEngine.Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + GetType().Name);
				return;
			}
			InitControllerOfType<MyStatsLandingPage>(obj);
		}
	}
}
