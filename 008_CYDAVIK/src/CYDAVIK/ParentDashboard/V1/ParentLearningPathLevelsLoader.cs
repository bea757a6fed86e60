using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.UI.V1;
using UnityEngine;

namespace CYDAVIK.ParentDashboard.V1
{
    /// <summary>
    /// Manages loading of assets to provide to the grouped pages
    /// 
    /// Loads in the actual grouped page into the root
    /// </summary>
    public class ParentLearningPathLevelsLoader : GroupedPagesLoader
    {
        /// <summary>
        /// Root page the main loader will load inside of
        /// </summary>
        private ParentLearningPathLevelsRootPage m_rootPage;

        /// <summary>
        /// Returns true when the pages are read in and set to the specified page
        /// 2 pages need to be loaded when exiting a sub page
        /// </summary>
        private bool m_pagesLoaded;


        /// <summary>
        /// Kicks off the loading
        /// </summary>
        private void Start()
        {
            m_pagesLoaded = false;
            InstantiatePrefabs();
        }

        /// <summary>
        /// Based on the name of the game object, initialize and add it to the correct list of pages
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="obj"></param>
        /// <param name="info"></param>
        protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            base.OnGetInstantiatedGameObject(isSuccess, obj, info);

            // Prefab names decide the role. The root page must arrive before any level page,
            // because level pages add themselves to m_rootPage.SubPages.
            switch (obj.name)
            {
                case ("LearningPathLevelRoot"):
                    m_rootPage = InitControllerOfType<ParentLearningPathLevelsRootPage>(obj);
                    // Pages instantiated later are placed under the root page's Content.
                    m_prefabsRoot = m_rootPage.Content;
                    break;
                case ("LearningPathLevel5"):
                case ("LearningPathLevel4"):
                case ("LearningPathLevel3"):
                case ("LearningPathLevel2"):
                case ("LearningPathLevel1"):
                    ParentLearningPathLevelsContentPage pageController = InitControllerOfType<ParentLearningPathLevelsContentPage>(obj);
                    // SubPages order follows the order in which level prefabs finish loading, not
                    // their level number.
                    m_rootPage.SubPages.Add(pageController.GetComponent<RectTransform>());
                    break;
                default:
                    Debug.LogError("Parent Curriculum Levels grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
                    // Unrecognised prefabs are destroyed so they do not stay in the scene.
                    Destroy(obj);
                    break;
            }
        }

        /// <summary>
        /// Show the page
        /// </summary>
        /// <param name="pageName"></param>
        public override void OnPageLoaded(string pageName)
        {
            // Throws if pageName has not been registered in pages.
            pages[pageName].ShowPage(true);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }

        /// <summary>
        /// Loads the next page base on the input SC. It will load the root page level first and then the column
        /// </summary>
        /// <param name="command"></param>
        public override void HandleSC(LoadPageSC command)
        {

            if (pages.ContainsKey(command.m_page))
            { 
                // m_lastPage is recorded before m_currentPage changes, so it refers to the page
                // being left.
                command.m_lastPage = m_currentPage;
                // The new page is activated before the old one is deactivated, so two pages are
                // briefly active at once.
                pages[command.m_page].gameObject.SetActive(true);

                GroupedPage[] groupedPage = pages[command.m_page].GetComponentsInChildren<GroupedPage>();
                foreach (GroupedPage page in groupedPage)
                {
                    // Every GroupedPage under the page is re-initialised each time it is shown,
                    // not just on first load.
                    page.InitPage();
                }

                // The pages will not be loaded on the first time this function is called which is ok since the root will be set to inactive
                if (m_pagesLoaded && m_currentPage != command.m_page)
                {
                    // Before all prefabs load, m_currentPage may not be a key in pages. This guard
                    // avoids that lookup.
                    pages[m_currentPage].gameObject.SetActive(false);
                }
                m_currentPage = command.m_page;
                // The page name is saved as a navigation parameter so the same page can be
                // restored later.
                SceneLoader.instance.UpdateNavigateParameters("pageName", m_currentPage);
            }
        }

        /// <summary>
        /// When all the instantiated prefabs are loaded false is set to true
        /// </summary>
        protected override void OnAllPrefabsLoaded()
        {
            m_pagesLoaded = true;
        }
    }
}
