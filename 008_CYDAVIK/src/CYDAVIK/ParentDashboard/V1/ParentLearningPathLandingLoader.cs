/*
 * Loader for the parent learning path landing page. On Awake it stores itself in the static
 * instance and shows a progress indicator with a 10 second timeout. Start calls Init, which sets
 * the additional content path and requests the phone or tablet prefab by name; the callback hands
 * the loaded object to InitControllerOfType.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentLearningPathLandingLoader : BasePageLoader
	{
		private readonly string PREFAB_NAME_PREFIX = "SettingsLearningPathLevelLanding_";
		private readonly string PREFAB_NAME_SUFFIX_PHONE = "Phone";
		private readonly string PREFAB_NAME_SUFFIX_TABLET = "Tablet";
		private readonly string ADDITIONAL_CONTENT_NAME = "ParentLearningPathLevel/ParentLearningPathLandingAdditionalContent";

		/// <summary>
		/// Holds the most recent instance to run Awake.
		/// </summary>
		public static ParentLearningPathLandingLoader instance
		{
			get; private set;
		}

		protected override void Awake()
		{
			instance = this;
			base.Awake();
			LoadingIndicatorHandler.instance.ShowProgressIndicatorWithTimeout("ParentLearningPathLandingPage", 10f);
		}

		private void Start()
		{
			Init();
		}

		/// <summary>
		/// Only PHONE gets the phone prefab; every other device type gets
		/// "SettingsLearningPathLevelLanding_Tablet".
		/// </summary>
		public void Init()
		{
			m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
			string finalPrefabName;
			if(QualityManager.GetDeviceType() == HandheldType.PHONE)
			{
				finalPrefabName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_PHONE;	
			}
			else
			{
				finalPrefabName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_TABLET;
			}
			BundleStorage.instance.GetInstantiatedGameObject(finalPrefabName, OnGetInstantiatedGameObject, null, this);
		}

		/// <summary>
		/// On a failed or null load it logs the bundle name, or "null" when no request info exists,
		/// and sets up no controller.
		/// </summary>
		public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			if (!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + ((info != null) ? info.bundleName : "null") + "in class " + GetType().Name);
				return;
			}
			InitControllerOfType<ParentLearningPathLandingPage>(obj);

		}

	}
}
