/*
 * Instantiates the curriculum levels prefabs and assembles them. Once the root page arrives, its
 * Content transform becomes m_prefabsRoot, and each Level1 to Level5 page is added to the root's
 * SubPages list, which its horizontal paging measures. HandleSC switches the visible page on
 * LoadPageSC commands. It hides the previous page only after OnAllPrefabsLoaded has set
 * m_pagesLoaded.
 */
using UnityEngine;

using CYDAVIK.UI.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.Synapse.V1;
using DG.Tweening;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentCurriculumLevelsLoader : GroupedPagesLoader
	{
		ParentCurriculumLevelsRootPage m_rootPage;


		bool m_pagesLoaded;


		#region Unity Methods

		void Start()
		{
			m_pagesLoaded = false;

			InstantiatePrefabs();
		}
		#endregion
		#region GroupedPagesLoader implementation

		protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			base.OnGetInstantiatedGameObject(isSuccess, obj, info);

			switch (obj.name)
			{
				case "ParentCurriculumLevelsRoot":
					m_rootPage = InitControllerOfType<ParentCurriculumLevelsRootPage>(obj);
					// Content will hold each child prefab which we will want to do things with after getting the child objects instantiated
					m_prefabsRoot = m_rootPage.Content;
					break;

				case "Level5":
				case "Level4":
				case "Level3":
				case "Level2":
				case "Level1":
					var childPage = InitControllerOfType<ParentCurriculumLevelsContentPage>(obj);
					// The level cases read m_rootPage, so the root prefab must be instantiated
					// before any level prefab.
					m_rootPage.SubPages.Add(childPage.GetComponent<RectTransform>());
					break;
				default:
					Debug.LogError("Parent Curriculum Levels grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
					Destroy(obj);
					break;
			}
		}


		public override void OnPageLoaded( string pageName )
		{
			pages[pageName].ShowPage( true );
			LoadingIndicatorHandler.instance.ShowProgressIndicator( false );
		}


		public override void HandleSC(LoadPageSC command)
		{
			if (pages.ContainsKey(command.m_page))
			{
				// The outgoing page name is recorded on the command before m_currentPage is
				// overwritten below.
				command.m_lastPage = m_currentPage;
				pages[command.m_page].gameObject.SetActive(true);
				// This runs after SetActive(true) because GetComponentsInChildren without
				// arguments skips inactive objects; every active GroupedPage under the target is
				// re-initialised on each load.
				GroupedPage[] groupedPages = pages[command.m_page].GetComponentsInChildren<GroupedPage>();
				foreach( GroupedPage page in groupedPages )
				{
					page.InitPage();
				}

				// Only base this off "pages loaded", not "prefabs loaded" as we might get all the prefabs loaded, but still have them not ready to show
				if( m_pagesLoaded && m_currentPage != command.m_page )
					pages[m_currentPage].gameObject.SetActive(false);

				m_currentPage = command.m_page;

				SceneLoader.instance.UpdateNavigateParameters("pageName", m_currentPage);
			}
		}


		protected override void OnAllPrefabsLoaded()
		{
			m_pagesLoaded = true;
		}
		#endregion
	}
}
