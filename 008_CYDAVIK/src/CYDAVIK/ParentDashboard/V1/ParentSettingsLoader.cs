/*
 * Builds the parent settings screen from instantiated prefabs and switches between its pages.
 * Start shows a progress indicator and starts instantiation, and each prefab then arrives in
 * OnGetInstantiatedGameObject. The root page must arrive first, because the later cases read
 * m_rootPage and add their pages to its SubPages. LoadPageSC commands then activate the requested
 * page, initialise the grouped pages inside it and hide the previous page once OnAllPrefabsLoaded
 * has set m_pagesLoaded.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentSettingsLoader : GroupedPagesLoader
	{
		private ParentSettingsUserProfilePage m_userProfile;

		private ParentSettingsTimeLimitPage m_timeLimitPage;

		private ParentSettingsRootPage m_rootPage;

		/// <summary>
		/// Stays false until the base loader reports that all prefabs are loaded; until then
		/// HandleSC never hides the page being left.
		/// </summary>
		private bool m_pagesLoaded;

		private void Start()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicatorWithTimeout("ParentSettings", 10f);
			m_pagesLoaded = false;
			InstantiatePrefabs();
		}

		protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			base.OnGetInstantiatedGameObject(isSuccess, obj, info);
			// Dispatches on the instantiated GameObject's name. The time limit and user profile
			// pages start inactive and become visible only through HandleSC.
			switch (obj.name)
			{
			case "SettingsRoot":
				m_rootPage = InitControllerOfType<ParentSettingsRootPage>(obj);
				break;
			case "SettingsTimeLimit":
				m_timeLimitPage = InitControllerOfType<ParentSettingsTimeLimitPage>(obj);
				m_timeLimitPage.gameObject.SetActive(value: false);
				break;
			case "SettingsUserProfile":
				m_userProfile = InitControllerOfType<ParentSettingsUserProfilePage>(obj);
				m_userProfile.gameObject.SetActive(value: false);
				// From here on m_prefabsRoot points at the root page's Content; each sub-page case
				// also sets it before initialising its controller.
				m_prefabsRoot = m_rootPage.Content;
				break;
			case "SettingsGeneral":
			{
				m_prefabsRoot = m_rootPage.Content;
				ParentSettingsGeneralPage parentSettingsGeneralPage = InitControllerOfType<ParentSettingsGeneralPage>(obj);
				parentSettingsGeneralPage.SetContentCamera(this.m_rootPage.ContentCamera);
				this.m_rootPage.SubPages.Add(parentSettingsGeneralPage.GetComponent<RectTransform>());
				break;
			}
			case "SettingsAudio":
				this.m_prefabsRoot = this.m_rootPage.Content;
				m_rootPage.SubPages.Add(InitControllerOfType<ParentSettingsAudioPage>(obj).GetComponent<RectTransform>());
				break;
			case "SettingsPermissions":
			{
				m_prefabsRoot = m_rootPage.Content;
				ParentSettingsPermissionsPage parentSettingsPermissionsPage = InitControllerOfType<ParentSettingsPermissionsPage>(obj);
				parentSettingsPermissionsPage.SetContentCamera(this.m_rootPage.ContentCamera);
				this.m_rootPage.SubPages.Add(parentSettingsPermissionsPage.GetComponent<RectTransform>());
				break;
			}
			default:
				// A prefab with an unknown name is logged and destroyed rather than left in the
				// hierarchy.
				Debug.LogError("My Account grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
				Object.Destroy(obj);
				break;
			}
		}

		public override void OnPageLoaded(string pageName)
		{
			pages[pageName].ShowPage(true);
		}

		public override void HandleSC(LoadPageSC command)
		{
			// Commands naming a page that is not in pages are ignored.
			if (pages.ContainsKey(command.m_page))
			{
				// Recorded before m_currentPage is overwritten, so the command carries the page
				// being left.
				command.m_lastPage = m_currentPage;
				pages[command.m_page].gameObject.SetActive(value: true);
				// The target is activated first because GetComponentsInChildren skips inactive
				// objects by default, so only active grouped pages under it get InitPage.
				GroupedPage[] componentsInChildren = pages[command.m_page].GetComponentsInChildren<GroupedPage>();
				foreach (GroupedPage groupedPage in componentsInChildren)
				{
					groupedPage.InitPage();
				}
				// Loading the page already shown leaves it visible. For example, moving from
				// SettingsRoot to SettingsTimeLimit after all prefabs have loaded hides
				// SettingsRoot.
				if (m_pagesLoaded && m_currentPage != command.m_page)
				{
					pages[m_currentPage].gameObject.SetActive(value: false);
				}
				m_currentPage = command.m_page;
				SceneLoader.instance.UpdateNavigateParameters("pageName", m_currentPage);
			}
		}

		protected override void OnAllPrefabsLoaded()
		{
			m_pagesLoaded = true;
		}
	}
}
