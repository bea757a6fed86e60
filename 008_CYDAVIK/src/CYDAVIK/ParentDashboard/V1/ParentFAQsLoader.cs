/*
 * Builds the parent FAQ pages from instantiated prefabs and connects them. Start shows a
 * "ParentFAQs" loading indicator with a 10 second timeout and requests the prefabs. Each
 * instantiated object is then matched by its exact name to the main, content or video-player
 * controller. When the content page arrives after the main page, it is handed to the main page so
 * that FAQs can be shown on it.
 */
using CYDAVIK.Assets.V2;
using UnityEngine;
using CYDAVIK.UI.V1;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentFAQsLoader : GroupedPagesLoader
	{
		public const string FAQS_MAIN = "ParentFAQsMain";
		public const string FAQS_CONTENT = "ParentFAQsContainer";
		public const string FAQS_VIDEOPLAYER = "ParentFAQsVideoPlayer";
	
		private ParentFAQsMainPage 				m_mainPage;
		private ParentFAQsContentPage 			m_contentPage;
	
		/**
		* Unity Message | void|Start() on GroupedPagesLoader
		*/
		private void Start()
		{
			// The main page hides this same "ParentFAQs" indicator once its question prefab load
			// has finished.
			LoadingIndicatorHandler.instance.ShowProgressIndicatorWithTimeout("ParentFAQs", 10f);
	
			InstantiatePrefabs();
		}

		/**
		* Unity Message | void|OnGetInstantiatedGameObject() on GroupedPagesLoader
		*/
		protected override void OnGetInstantiatedGameObject( bool isSuccess, GameObject obj, AssetBundleRequest info )
		{
			base.OnGetInstantiatedGameObject( isSuccess, obj, info );

			switch (obj.name) 
			{
			case FAQS_MAIN:
				this.m_mainPage = this.InitControllerOfType<ParentFAQsMainPage>(obj);
				break;
			case FAQS_CONTENT:
				this.m_contentPage = this.InitControllerOfType<ParentFAQsContentPage>(obj);
				// This link is made only when the main page was handled earlier. If the content
				// page arrives first, SetContentPage is not called from here.
				if (m_mainPage != null)
				{
					m_mainPage.SetContentPage(m_contentPage); // so that on main page we can load content pages with faq content
				}
				break;
			case FAQS_VIDEOPLAYER:
				this.InitControllerOfType<ParentHowToVideoPlayerPage>(obj);
				break;
			default:
				// An object whose name matches no page constant is logged and destroyed. That
				// keeps stray pages out of the group.
				Debug.LogError("Customer support grouped pages loader cannot handle page: " + obj.name + ". Destroying instantiated prefab");
				// unexpected/uncaught instantiated page: kill it
				GameObject.Destroy( obj );
				break;
			}
		}
	}
}
