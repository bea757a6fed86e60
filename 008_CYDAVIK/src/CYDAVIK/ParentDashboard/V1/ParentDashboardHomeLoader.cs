/*
 * Loads the parent dashboard home screen: Awake shows a progress indicator, and Start fixes the
 * orientation by device and calls Init, which asks the server whether to show the intro.
 * FinishInit picks phone or tablet prefab names. It then either loads the localized graphics
 * bundle and, from that callback, the intro prefab that receives the graphics referencer, or
 * destroys any intro and loads the home prefab. Each step continues in a BundleStorage callback.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.DalneTia.Client.Endpoints;
using CYDAVIK.DalneTia.Models.Homepage;
using CYDAVIK.DalneTia.Models.Popup;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentDashboardHomeLoader : BasePageLoader
	{
		public static ParentDashboardHomeLoader instance { get; private set; }

		private string m_prefabIntroName;
		private GameObject m_introInstance;
		readonly private string INTRO_PREFAB_NAME_PREFIX = "ParentsIntroduction_";

		private LocalizedGraphicsReferencer lgr;
		private ParentIntroduction parentIntro;
		readonly private string LOCALIZED_GRAPHICS_NAME = "LocalizedGraphics";
		readonly private string PATH_DELIMITER = "/";
		readonly private string LOCALIZED_GRAPHICS_INTRO_PREFAB_NAME = "ParentIntroduction";

		readonly private string PREFAB_NAME_PREFIX = "ParentsHome_";
		readonly private string PREFAB_NAME_SUFFIX_PHONE = "phone";
		readonly private string PREFAB_NAME_SUFFIX_TABLET = "tablet";

		readonly private string PREFAB_NAME_SUFFIX_NEWSFEED_PHONE = "phone_newsfeed";
		readonly private string PREFAB_NAME_SUFFIX_NEWSFEED_TABLET = "tablet_newsfeed";

		readonly private string PARENT_ANNOUNCEMENT_API_PARAM = "parent_announcement";

		readonly private string ADDITIONAL_CONTENT_NAME = "ParentDashboardHome/ParentDashboardHomeAdditionalContent";

		override protected void Awake()
		{
			Debug.Log("<color=teal>IE - ParentDashboadHomeLoader <color=red>AWAKE FRAME: </color></color>" + Time.frameCount);
			LoadingIndicatorHandler.instance.RefreshLoadingIndicator();
			// The same "ParentDashboardHome" key is used by ParentIntroduction.Init to hide the
			// indicator; 10 is the timeout passed on.
			LoadingIndicatorHandler.instance.ShowProgressIndicatorWithTimeout("ParentDashboardHome", 10);

			instance = this;
			base.Awake();
		}

		void Start()
		{
			Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(false));

			// Phones are locked to portrait and tablets to landscape; other device types keep the
			// current setting.
			if(QualityManager.GetDeviceType() == HandheldType.PHONE)
			{
				OrientationManager.Instance.SetOrientationToPortraitOnly();
			}
			else if (QualityManager.GetDeviceType() == HandheldType.TABLET)
			{
				OrientationManager.Instance.SetOrientationToLandscapeOnly();
			}

			Init(skipIntro: false);
		}

		public void Init(bool skipIntro = false)
		{
			// With skipIntro the home prefab is loaded at once, tearing down any intro already up;
			// otherwise the server's showDashboardIntro flag decides.
			if (!skipIntro)
			{
				Homepage.BuildParent(OnBuildParentSuccess, OnBuildParentError);
			}
			else
			{
				FinishInit(false);
			}
		}

		private void OnBuildParentSuccess(BuildParent payload)
		{
			FinishInit(payload.showDashboardIntro);
		}

		private void OnBuildParentError(IEndpointError error)
		{
			// A failed request is treated as no intro, so the home page still loads.
			Debug.LogError("ParentDashboardHomeLoader encountered an error when trying to call BuildParent: " + error.ToString());
			FinishInit(false);
		}

		private void FinishInit(bool showIntro)
		{
			m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
			string prefabName;
			// Every device that is not a phone gets the tablet names; a phone gets
			// "ParentsIntroduction_phone" and "ParentsHome_phone".
			if (QualityManager.GetDeviceType() == HandheldType.PHONE)
			{
				m_prefabIntroName = INTRO_PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_PHONE;
				prefabName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_PHONE;
			}
			else
			{
				m_prefabIntroName = INTRO_PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_TABLET;
				prefabName = PREFAB_NAME_PREFIX + PREFAB_NAME_SUFFIX_TABLET;
			}

			Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(false));
			if (showIntro)
			{
				// The base-class field m_additionalContentJson stays empty while the intro is
				// shown and is set back to ADDITIONAL_CONTENT_NAME on the home path.
				m_additionalContentJson = string.Empty;

				string langCode = LanguageConverter.ToIsoCode(global::Core.Localization.LinguaFranca.Runtime.TranslationManager.instance.currentLanguage_parent_dashboard);
				// An ISO code of "en" gives the bundle name "LocalizedGraphics/en".
				string localizedGraphicsName = LOCALIZED_GRAPHICS_NAME + PATH_DELIMITER + langCode;
				BundleStorage.instance.GetInstantiatedGameObject(localizedGraphicsName, OnGetLocalizedIntroGraphics, LOCALIZED_GRAPHICS_INTRO_PREFAB_NAME, this);
			}
			else
			{
				// m_introInstance is set only after an intro has loaded, so this runs when a later
				// call switches from a shown intro to the home page, destroying the intro and the
				// localized graphics object.
				if (m_introInstance != null)
				{
					Destroy(m_introInstance);
					Destroy(lgr.gameObject);
					lgr = null;
					parentIntro = null;
				}

				m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
				BundleStorage.instance.GetInstantiatedGameObject(prefabName, OnGetInstantiatedGameObject, null, this);
			}
		}

		public void OnGetNewsFeedTable(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			if (isSuccess && obj != null)
			{
				obj.transform.SetAsLastSibling();
			}
			else
			{
				Debug.LogError("Error in getting news feed table");
			}
		}

		public void SaveSeenIntro()
		{
			// Sends the popup response under "parent_announcement"; nothing in this class calls
			// it.
			CYDAVIK.DalneTia.Client.Endpoints.Popup.Respond(PARENT_ANNOUNCEMENT_API_PARAM);
		}

		private void OnGetLocalizedIntroGraphics(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			// Failing to get the localized graphics abandons the intro and loads the home prefab
			// instead.
			if(!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + ((info != null) ? info.bundleName : "null") + "in class " + GetType().Name);
				FinishInit(false);
				return;
			}

			// The referencer is taken from the bundle object, or added if absent, before the intro
			// prefab is requested, because OnGetParentsIntro passes it to the intro.
			if ((lgr = obj.GetComponent<LocalizedGraphicsReferencer>()) == null) { lgr = obj.AddComponent<LocalizedGraphicsReferencer>(); }

			BundleStorage.instance.GetInstantiatedGameObject(m_prefabIntroName, OnGetParentsIntro, null, this);
		}

		private void OnGetParentsIntro(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			// Unlike the graphics failure, this only logs, so no home prefab is loaded.
			if(!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + ((info != null) ? info.bundleName : "null") + "in class " + GetType().Name);
				return;
			}

			m_introInstance = obj;
			if((parentIntro = obj.GetComponent<ParentIntroduction>()) == null) { parentIntro = obj.AddComponent<ParentIntroduction>(); }
			parentIntro.Init(lgr);
		}

		public void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			if (!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + ((info != null) ? info.bundleName : "null") + "in class " + GetType().Name);
				return;
			}

			// Hands the home prefab to the base class with ParentDashboardHome as the controller
			// type.
			InitControllerOfType<ParentDashboardHome>(obj);
		}
	}
}
