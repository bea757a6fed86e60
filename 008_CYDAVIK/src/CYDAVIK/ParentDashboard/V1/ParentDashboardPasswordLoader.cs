/*
 * Loads the parent dashboard password page prefabs for the device type and sets each one up. A
 * tablet gets a single prefab treated as landscape; a phone gets both a portrait and a landscape
 * prefab, and each gets its own controller. Every loaded prefab is placed under the container
 * object when that exists and then initialized hidden, so the password page's orientation check
 * decides which one shows when the idle timer expires.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentDashboardPasswordLoader : BasePageLoader
	{
		private readonly string PHONE_PORTRAIT_PREFAB_NAME = "Password_phone_portrait";
		private readonly string PHONE_LANDSCAPE_PREFAB_NAME = "Password_phone_landscape";
		private readonly string TABLET_PREFAB_NAME = "Password_tablet";
		
		private readonly string PARENT_OBJ_NAME = "ParentDashboardPasswordContainer";

		/// <summary>
		/// A device type that is neither TABLET nor PHONE loads nothing.
		/// </summary>
		private void Start()
		{
			if (QualityManager.GetDeviceType() == HandheldType.TABLET)
			{
				BundleStorage.instance.GetInstantiatedGameObject(TABLET_PREFAB_NAME, OnGetInstantiatedGameObjectTablet, null, this);
			}
			else if (QualityManager.GetDeviceType() == HandheldType.PHONE)
			{
				BundleStorage.instance.GetInstantiatedGameObject(PHONE_PORTRAIT_PREFAB_NAME, OnGetInstantiatedGameObjectPhonePortrait, null, this);
				BundleStorage.instance.GetInstantiatedGameObject(PHONE_LANDSCAPE_PREFAB_NAME, OnGetInstantiatedGameObjectPhoneLandscape, null, this);
			}
		}

		/// <summary>
		/// The three callbacks differ only in the landscape flag they pass: the tablet and phone
		/// landscape callbacks pass true, phone portrait passes false.
		/// </summary>
		private void OnGetInstantiatedGameObjectTablet(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			PrefabSetup(isSuccess, obj, info, true);
		}

		private void OnGetInstantiatedGameObjectPhonePortrait(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			PrefabSetup(isSuccess, obj, info, false);
		}

		private void OnGetInstantiatedGameObjectPhoneLandscape(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			PrefabSetup(isSuccess, obj, info, true);
		}

		private void PrefabSetup(bool isSuccess, GameObject obj, AssetBundleRequest info, bool isLandscapePrefab)
		{
			// On a failed or null load it logs the bundle name, or "null" when no request info
			// came back, and stops; no controller is made.
			if (!isSuccess || obj == null)
			{
	            Debug.LogError("Can not load object " + ((info != null) ? info.bundleName : "null") + "in class " + name);
	            return;
	        }
			ParentDashboardPassword parentDashboardPasswordController = InitControllerOfType<ParentDashboardPassword>(obj);
			//need this here since this prefab is loaded outside of the normal flow (it is a popup)
			GameObject parentPageObject = GameObject.Find(PARENT_OBJ_NAME);
			if(parentPageObject != null)
			{
				obj.transform.SetParent(parentPageObject.transform);
			}
			parentDashboardPasswordController.InitPasswordPage(isLandscapePrefab);
		}
	}
}
