/*
 * Loads the billing screen's prefabs and wires them together. The root page is set up first. The
 * credit card and PayPal prefabs are then placed under the root's content strip and registered as
 * its sliding sub pages. The loader also switches grouped pages on LoadPageSC commands, hiding the
 * previous page once every prefab has loaded. While loading, it shows an indicator under a key
 * that the billing page later hides.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentMyAccountBillingLoader : GroupedPagesLoader
    {
        #region Private Data
        private ParentMyAccountBillingPage m_rootPage;
        private bool m_pagesLoaded;
        #endregion

        #region MonoBehaviour Methods
        private void Start()
        {
            // The key ParentMyAccountBilling is the same one ParentMyAccountBillingPage passes
            // when it hides the indicator in SetupPointerEventHandler.
            LoadingIndicatorHandler.instance.ShowProgressIndicatorWithTimeout("ParentMyAccountBilling", 10f);

            m_pagesLoaded = false;
            InstantiatePrefabs();
        }
        #endregion

        #region Protected Methods
        protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            base.OnGetInstantiatedGameObject(isSuccess, obj, info);

            // Dispatch is on the prefab's name. The sub page cases read m_rootPage, so BillingRoot
            // must be handled before BillingCreditCard or BillingPaypal.
            switch (obj.name)
            {
                case "BillingRoot":
                    m_rootPage = this.InitControllerOfType<ParentMyAccountBillingPage>(obj);
                    break;
                case "BillingCreditCard":
                    // Sub pages are parented under the root page's Content, the strip that
                    // ParentMyAccountBillingPage slides left and right.
                    m_prefabsRoot = m_rootPage.Content;

                    ParentMyAccountBillingCreditCardPage creditCardPage = this.InitControllerOfType<ParentMyAccountBillingCreditCardPage>(obj);
                    creditCardPage.SetContentCamera(m_rootPage.ContentCamera);

                    // Registering in SubPages lets the root page take one page width from
                    // SubPages[0] when it slides the strip.
                    m_rootPage.SubPages.Add(creditCardPage.GetComponent<RectTransform>());
                    // Passing false keeps the prefab's local position, rotation and scale instead
                    // of preserving its world transform under the new parent.
                    obj.transform.SetParent(m_prefabsRoot, false);
                    break;
                case "BillingPaypal":
                    m_prefabsRoot = m_rootPage.Content;

                    ParentMyAccountBillingPaypalPage paypalPage = this.InitControllerOfType<ParentMyAccountBillingPaypalPage>(obj);
                    paypalPage.SetContentCamera(m_rootPage.ContentCamera);

                    m_rootPage.SubPages.Add(paypalPage.GetComponent<RectTransform>());

                    obj.transform.SetParent(m_prefabsRoot, false);
                    break;
                default:
                    Debug.LogError("My Account grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
                    Destroy(obj);
                    break;
            }
        }
        #endregion

        #region Public Methods
        public override void OnPageLoaded(string pageName)
        {
            pages[pageName].ShowPage(true);
        }

        public override void HandleSC(LoadPageSC command)
        {
            if (pages.ContainsKey(command.m_page))
            {
                // The command carries the page being left, so it is read here before m_currentPage
                // is overwritten below.
                command.m_lastPage = m_currentPage;

                pages[command.m_page].gameObject.SetActive(true);
                // GetComponentsInChildren also returns a GroupedPage on the target object itself,
                // so the target and any nested pages are all initialised.
                foreach (GroupedPage page in pages[command.m_page].GetComponentsInChildren<GroupedPage>())
                {
                    page.InitPage();
                }

                // Until OnAllPrefabsLoaded sets m_pagesLoaded, the previous page stays active.
                // Asking again for the current page never hides it.
                if (m_pagesLoaded && m_currentPage != command.m_page)
                {
                    pages[m_currentPage].gameObject.SetActive(false);
                }

                m_currentPage = command.m_page;

                // Update the navigate parameters in the scene loader to ensure a reload of the scene will take us back to the right page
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
