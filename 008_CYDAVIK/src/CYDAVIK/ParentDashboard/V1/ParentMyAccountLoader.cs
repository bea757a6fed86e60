/*
 * Loads the My Account grouped pages: on Start it shows a loading indicator keyed to the My
 * Account page with a ten second timeout, starts instantiating the page prefabs through the base
 * loader, and requests account info with no callbacks. As each prefab arrives, its name chooses
 * the page controller to attach, and a prefab with any other name is destroyed.
 */
using UnityEngine;
using CYDAVIK.Assets.V2;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.UserData;
namespace CYDAVIK.ParentDashboard.V1
{
    public class ParentMyAccountLoader : GroupedPagesLoader
    {
        public const string MY_ACCOUNT_PAGE_NAME = "ParentMyAccount";
        public const string MEMBERSHIP_PAGE_NAME = "ParentMembership";
        public const string MY_ACCOUNT_INFO = "MyAccountInfo";
        public const string MY_ACCOUNT_TRANSACTION_HIST_PAGE = "MyAccountTransactionHistory";
        public const string ITUNES_MEMBERSHIP_PAGE_NAME = "ParentItunesMembership";

        void Start()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicatorWithTimeout(MY_ACCOUNT_PAGE_NAME, 10f);
            InstantiatePrefabs();

            UserDataManager.instance.MasterUserData.GetMyAccountInfo(null,null,false);
        }
        
        /// <summary>
        /// The base handler runs first, then a controller type is attached according to the
        /// instantiated object's name.
        /// </summary>
        protected override void OnGetInstantiatedGameObject(bool isSuccess, UnityEngine.GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
        {
            base.OnGetInstantiatedGameObject(isSuccess, obj, info);
            // The case is chosen by obj.name, which must equal one of the page name constants
            // exactly; for example, an object named ParentMembership gets a ParentMembershipPage
            // controller.
            switch (obj.name)
            {
                case MY_ACCOUNT_PAGE_NAME:
                    this.InitControllerOfType<ParentMyAccountPage>(obj);
                    break;
                case MEMBERSHIP_PAGE_NAME:
                    this.InitControllerOfType<ParentMembershipPage>(obj);
                    break;
                case ITUNES_MEMBERSHIP_PAGE_NAME:
                    this.InitControllerOfType<ParentItunesMembershipPage>(obj);
                    break;
                case MY_ACCOUNT_INFO:
                    this.InitControllerOfType<MyAccountInfoPage>(obj);
                    break;
                case MY_ACCOUNT_TRANSACTION_HIST_PAGE:
                    this.InitControllerOfType<ParentMyAccountTransactionHistoryPage>(obj);
                    break;
                default:
                    // Any unrecognised page is logged as an error and destroyed, so no page
                    // without a controller stays in the scene.
                    Debug.LogError("My Account grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
                    Destroy(obj);
                    break;
            }
        }
    }
}
