/*
 * Instantiates the customer support, how-to videos and video player prefabs and attaches each
 * one's page controller; a prefab with any other name is destroyed. Start shows a loading
 * indicator keyed by the support page name with a 10 second timeout, which
 * ParentCustomerSupportPage hides under the same key.
 */
using UnityEngine;


using CYDAVIK.UI.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentCustomerSupportLoader : GroupedPagesLoader
	{

		public const string CUSTOMER_SUPPORT_PAGE_NAME = "ParentCustomerSupport";
		public const string HOW_TO_VIDEOS_PAGE_NAME = "ParentHowToVideos";
		public const string HOW_TO_VIDEO_PLAYER_PAGE_NAME = "HowToVideoPlayer";

		// Unity Methods

		void Start()
		{
			InstantiatePrefabs();

			// Show indicator until page is loaded
			LoadingIndicatorHandler.instance.ShowProgressIndicatorWithTimeout(CUSTOMER_SUPPORT_PAGE_NAME, 10.0f);
		}


		// GroupedPagesLoader implementation

		protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
		{
			base.OnGetInstantiatedGameObject(isSuccess, obj, info);

			// The cases match on the instantiated object's name, which must equal one of the page
			// name constants above.
			switch (obj.name)
			{
				case CUSTOMER_SUPPORT_PAGE_NAME:
					var supportPage = InitControllerOfType<ParentCustomerSupportPage>(obj);
					break;
				case HOW_TO_VIDEOS_PAGE_NAME:
					var videosPage = InitControllerOfType<ParentHowToVideosPage>(obj);
					break;
				case HOW_TO_VIDEO_PLAYER_PAGE_NAME:
					var playerPage = InitControllerOfType<ParentHowToVideoPlayerPage>(obj);
					break;
				default:
					Debug.LogError("Customer support grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
					Destroy(obj);
					break;
			}
		}

	}
}
