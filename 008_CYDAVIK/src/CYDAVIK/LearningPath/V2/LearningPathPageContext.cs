/*
 * Sets up the learning path page's dependency scope and starts the page once its UI assets are
 * available. OnSetupBindings hides the shell panel and then runs ServiceSetup. ServiceSetup binds
 * every service, view controller and view interface, links each controller to its view, and asks
 * the resource manager to download the UI bundle. When the download completes, UIBundleLoaded
 * binds views to prefabs and registers shared UI assets. It then creates the page view controller
 * and sends a page-view analytics event. OnStart and OnDestroyed log entering and leaving the
 * area.
 */
using CYDAVIK.IOC.V1;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.LearningPath.V2.Audio;
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Utils;
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;
using System.Collections.Generic;

namespace CYDAVIK.LearningPath.V2
{
	public class LearningPathPageContext : SharedContext
	{
		#region Constants
		/// <summary>
		/// URL, AREA and PAGE_DETAIL are passed unchanged into the ViewAnalyticsEvent built in
		/// InitializePageViewController.
		/// </summary>
		private const string URL = "native member::native learning path::native learning path::native learning path main";
		private const string AREA = "native member::native learning path";
		private const string PAGE_DETAIL = "native member::native learning path::native learning path::native learning path main";
		private const string UI_BUNDLE_KEY = "learningpath_ui_en-us";
		private const string BUNDLE_VARIANT_USED = "2017";
		#endregion

		#region PrivateFields
		/// <summary>
		/// Stays null until the UI bundle has loaded and InitializePageViewController has run.
		/// </summary>
		private ILearningPathPageViewController _learningPathPageViewController;
		#endregion

		#region Properties
		protected string UiBundleName
		{
			get
			{
				// Joins key and variant with a dot, giving "learningpath_ui_en-us.2017".
				return string.Format("{0}.{1}", UI_BUNDLE_KEY, BUNDLE_VARIANT_USED);
			}
		}
		#endregion

		#region SharedContext
		protected override void OnSetupBindings()
		{
			Debug.Log(string.Format("{0}.OnSetupBindings()".LC_MAGENTA(), this.ToString()));
			// The base bindings run before ServiceSetup, which resolves IViewFactory from the same
			// Container.
			base.OnSetupBindings();
			// Sends a ChangeShellPanelSC built with false to the shell panel before this page's
			// own services are set up.
			Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(false));

			ServiceSetup();		
		}

		protected override void OnStart()
		{
			Debug.Log(string.Format("{0}.OnStart()".LC_MAGENTA(), this.ToString()));

			// OnDestroyed builds the same "area" dictionary, so the enteredArea and leftArea
			// events can be paired by area.
			var analyticsContext = new Dictionary<string, object>();
			analyticsContext.Add("area", "learningPath");
			UnityAnalyticsHandler.LogEvent("enteredArea", analyticsContext);
		
			base.OnStart();
		}

		protected override void OnDestroyed()
		{
			Debug.Log(string.Format("{0}.OnDestroyed()".LC_MAGENTA(), this.ToString()));

			var analyticsContext = new Dictionary<string, object>();
			analyticsContext.Add("area", "learningPath");

			UnityAnalyticsHandler.LogEvent("leftArea", analyticsContext);

			base.OnDestroyed();
		}
		#endregion

		#region private
		private void ServiceSetup()
		{
			Debug.Log("LearningPathPageContext.ServiceSetup()".LC_MAGENTA());

			// AsSingleton bindings share one instance across this context. Bindings without it,
			// such as the views and per-item controllers like path dots or prize items, are
			// resolved anew wherever the container is asked for them.
			Container.Bind<IBundleResolver>().To<LearningPathBundleResolver>().AsSingleton();
			Container.Bind<IUserDataService>().To<UserDataService>().AsSingleton();
			Container.Bind<IAvatarNavigatonController>().To<AvatarNavigatonController>().AsSingleton();
			Container.Bind<IGafAvatarResourceLoader>().To<GafAvatarResourceLoader>();

			Container.Bind<ILearningPathAvatarBuilder>().To<LearningPathAvatarBuilder>().AsSingleton();
			Container.Bind<IAvatarMotionControllerResolver>().To<AvatarMotionControllerResolver>().AsSingleton();

			Container.Bind<IAnalyticsDispatcher>().To<AnalyticsDispatcher>().AsSingleton();

			// Two named bindings of the same interface; a consumer selects "animator" or
			// "non_animator" by name.
			Container.Bind<IAvatarMotionController>("animator").To<AnimatorMotionController>();
			Container.Bind<IAvatarMotionController>("non_animator").To<NonAnimatorMotionController>();

			Container.Bind<ILearningPathAvatar>().To<LearningPathAvatar>();

			Container.Bind<IApiProxy>().To<APIProxy>().AsSingleton();
			Container.Bind<IIconManager>().To<IconManager>().AsSingleton();
			Container.Bind<ILearningPathEnvironmentService>().To<LearningPathEnvironmentService>().AsSingleton();
			Container.Bind<ILearningPathResourceManager>().To<LearningPathResourceManager>().AsSingleton();
			Container.Bind<ILearningPathAudioManager>().To<LearningPathAudioManager>().AsSingleton();

			Container.Bind<IActivityPopupSingleActivityViewController>().To<ActivityPopupSingleActivityViewController>();
			Container.Bind<IActivityPopupSingleActivityView>().To<ActivityPopupSingleActivityView>();

			Container.Bind<IActivityPopupMultiActivityViewController>().To<ActivityPopupMultiActivityViewController>();
			Container.Bind<IActivityPopupMultiActivityView>().To<ActivityPopupMultiActivityView>();

			Container.Bind<IActivityPopupViewController>().To<ActivityPopupViewController>().AsSingleton();
			Container.Bind<IActivityPopupView>().To<ActivityPopupView>();

			Container.Bind<IActivityTemplateViewController>().To<ActivityTemplateViewController>();
			Container.Bind<IActivityTemplateView>().To<ActivityTemplateView>();

			Container.Bind<IPrintablesPopupViewController>().To<PrintablesPopupViewController>();
			Container.Bind<IPrintablesPopupView>().To<PrintablesPopupView>();

			Container.Bind<ILearningPathPageViewController>().To<LearningPathPageViewController>().AsSingleton();
			Container.Bind<ILearningPathPageView>().To<LearningPathPageView>();

			Container.Bind<ILearningPathUIViewController>().To<LearningPathUIViewController>().AsSingleton();
			Container.Bind<ILearningPathUIView>().To<LearningPathUIView>();

			Container.Bind<ILearningPathUIProgressBarViewController>().To<LearningPathUIProgressBarViewController>().AsSingleton();
			Container.Bind<ILearningPathUIProgressBarView>().To<LearningPathUIProgressBarView>();

			Container.Bind<IEnvironmentViewController>().To<EnvironmentViewController>().AsSingleton();
			Container.Bind<IEnvironmentView>().To<EnvironmentView>();

			Container.Bind<IPathDotViewController>().To<PathDotViewController>();
			Container.Bind<IPathDotView>().To<PathDotView>();

			Container.Bind<IPathIconViewController>().To<PathIconViewController>();
			Container.Bind<IPathIconView>().To<PathIconView>();

			Container.Bind<IHotspotFactsPopupViewController>().To<HotspotFactsPopupViewController>();
			Container.Bind<IHotspotFactsPopupView>().To<HotspotFactsPopupView>();

			Container.Bind<IPrizePopupViewController>().To<PrizePopupViewController>();
			Container.Bind<IPrizePopupView>().To<PrizePopupView>();

			Container.Bind<IPrizePopupItemViewController>().To<PrizePopupItemViewController>();
			Container.Bind<IPrizePopupItemView>().To<PrizePopupItemView>();

			Container.Bind<IGraduationPopupViewController>().To<GraduationPopupViewController>().AsSingleton();
			Container.Bind<IGraduationPopupView>().To<GraduationPopupView>();

			Container.Bind<IBuildPathErrorPopupViewController>().To<BuildPathErrorPopupViewController>();
			Container.Bind<IBuildPathErrorPopupView>().To<BuildPathErrorPopupView>();

			Container.Bind<IAbcMouseViewController>().To<AbcMouseViewController>();
			Container.Bind<IAbcMouseView>().To<AbcMouseView>();

			// Every controller and view interface used by the Link calls below must already be
			// bound above.
			IViewFactory viewFactory = Container.Resolve<IViewFactory>();

			// Each Link pairs a controller interface with its view interface, so that a Create
			// call on the factory for the controller can produce the matching view.
			viewFactory.Link<ILearningPathPageViewController, ILearningPathPageView>();
			viewFactory.Link<IEnvironmentViewController, IEnvironmentView>();
			viewFactory.Link<IPathDotViewController, IPathDotView>();
			viewFactory.Link<ILearningPathUIViewController, ILearningPathUIView>();
			viewFactory.Link<ILearningPathUIProgressBarViewController, ILearningPathUIProgressBarView>();
			viewFactory.Link<IPathIconViewController, IPathIconView>();
			viewFactory.Link<IActivityPopupViewController, IActivityPopupView>();
			viewFactory.Link<IActivityTemplateViewController, IActivityTemplateView>();
			viewFactory.Link<IActivityPopupSingleActivityViewController, IActivityPopupSingleActivityView>();
			viewFactory.Link<IActivityPopupMultiActivityViewController, IActivityPopupMultiActivityView>();
			viewFactory.Link<IPrintablesPopupViewController, IPrintablesPopupView>();
			viewFactory.Link<IHotspotFactsPopupViewController, IHotspotFactsPopupView>();
			viewFactory.Link<IPrizePopupViewController, IPrizePopupView>();
			viewFactory.Link<IPrizePopupItemViewController, IPrizePopupItemView>();
			viewFactory.Link<IGraduationPopupViewController, IGraduationPopupView>();
			viewFactory.Link<IBuildPathErrorPopupViewController, IBuildPathErrorPopupView>();
			viewFactory.Link<IAbcMouseViewController, IAbcMouseView>();

			var resourceManager = Container.Resolve<ILearningPathResourceManager>();

			// The download completes asynchronously; the page controller is only created from the
			// UIBundleLoaded callback, so nothing on the page is shown before the bundle arrives.
			resourceManager.DownloadUIBundle(UiBundleName, UIBundleLoaded);

		}

		private void UIBundleLoaded(string bundleName)
		{
			IViewFactory viewFactory = Container.Resolve<IViewFactory>();
			IAssetResolver assetResolver = Container.Resolve<IAssetResolver>();
			ILearningPathResourceManager resourceManager = Container.Resolve<ILearningPathResourceManager>();

			// Binds each view interface to a prefab asset name inside the downloaded bundle; these
			// bindings must exist before the factory creates those views.
			viewFactory.BindViewFromBundle<ILearningPathPageView>(bundleName, "learningpathmainPage.prefab");
			viewFactory.BindViewFromBundle<IActivityPopupView>(bundleName, "activityPopup.prefab");
			viewFactory.BindViewFromBundle<IActivityTemplateView>(bundleName, "activityTemplate.prefab");
			viewFactory.BindViewFromBundle<IHotspotFactsPopupView>(bundleName, "funFactPopup.prefab");
			viewFactory.BindViewFromBundle<IPrintablesPopupView>(bundleName, "printablesPopup.prefab");
			viewFactory.BindViewFromBundle<IPrizePopupView>(bundleName, "prizePopup.prefab");
			viewFactory.BindViewFromBundle<IGraduationPopupView>(bundleName, "graduationPopup.prefab");
			viewFactory.BindViewFromBundle<IBuildPathErrorPopupView>(bundleName, "noAccountPopup.prefab");

			// These prefabs are loaded as plain GameObjects rather than bound views, and are
			// stored below under string keys.
			GameObject pathGiftIcon = assetResolver.FromBundle<GameObject>(bundleName, "pathGiftIcon.prefab");
			GameObject pathDotIcon = assetResolver.FromBundle<GameObject>(bundleName, "pathDotIcon.prefab");
			GameObject pathGraduateIcon = assetResolver.FromBundle<GameObject>(bundleName, "pathGraduateIcon.prefab");
			GameObject factPopup = assetResolver.FromBundle<GameObject>(bundleName, "funfactpopup.prefab");

			resourceManager.AddUIAssetToResourceManager("PathGiftIcon", pathGiftIcon);
			resourceManager.AddUIAssetToResourceManager("PathDotIcon", pathDotIcon);
			resourceManager.AddUIAssetToResourceManager("PathGraduateIcon", pathGraduateIcon);
			resourceManager.AddUIAssetToResourceManager("FunFactPopup", factPopup);

			// Runs after the icon assets are registered and before the page controller exists. The
			// page controller later calls ColorizePalette once the environment data arrives.
			resourceManager.ResolveUIColorPalettePrefabs(bundleName);

			// Must come last, because the page view and its popups depend on the bundle bindings
			// made above.
			InitializePageViewController();
		}

		private void InitializePageViewController()
		{
			// The start and end frame counts show whether creating and initialising the controller
			// spans more than one frame.
			Debug.Log(string.Format("LearningPathPageContext.InitializePageViewController - Start frame: {0}", Time.frameCount));

			IViewFactory viewFactory = Container.Resolve<IViewFactory>();
			_learningPathPageViewController = viewFactory.Create<ILearningPathPageViewController>();
			// Initialize starts the default environment load. This method returns before the
			// environment itself has loaded.
			_learningPathPageViewController.Initialize();

			IAnalyticsDispatcher analyticsDispatcher = Container.Resolve<IAnalyticsDispatcher>();
			var viewAnalyticsEvent = new ViewAnalyticsEvent(URL, AREA, PAGE_DETAIL);

			analyticsDispatcher.SendPageView(viewAnalyticsEvent);

			Debug.Log(string.Format("LearningPathPageContext.InitializePageViewController - End frame: {0}", Time.frameCount));
		}

		private void ServiceCleanup()
		{
			// Only logs a message; it releases no bindings.
			Debug.Log("LearningPathPageContext.ServiceCleanup()".LC_MAGENTA());

		}
		#endregion

	}
}
