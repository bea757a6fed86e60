/*
 * Sets up the MyLessons screen through a dependency-injection context. OnSetupBindings binds each
 * MyLessons interface to its implementation, some as singletons, then links every controller
 * interface to its view interface in the view factory. OnStart runs the base start and then Setup,
 * which creates the root lessons controller on centerGameObject through that same factory and
 * hands it the container. The context also implements ILoadingIndicatorService itself, but
 * resolving that interface from the container yields MyLessonsLoadingSpinnerService instead.
 */
using UnityEngine;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.UIServices;
using CYDAVIK.UIServices.V1;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UI.V1;
using CYDAVIK.MyLessons.V1;
using CYDAVIK.MyLessons.V1.Interfaces;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using CYDAVIK.Core.V1.Scenes;

namespace CYDAVIK.MyLessons.Sample
{
  public class MyLessonsContext : Context, ILoadingIndicatorService
	{
    /// <summary>
    /// Assigned in the Unity inspector and passed to viewFactory.Create in Setup when the root
    /// controller is built.
    /// </summary>
    [SerializeField]
    private GameObject centerGameObject;

    /// <summary>
    /// Set only in Setup and kept for the life of the context.
    /// </summary>
    private IMyLessonsController myLessonsController;

    public MyLessonsContext() { }

    protected override void OnStart()
    {
      // The base start runs before Setup so that base initialisation is finished before the root
      // controller is created.
      base.OnStart();
      Setup();
    }

    protected override void OnSetupBindings()
    {
      base.OnSetupBindings();

      // Both are singletons, so the factory resolved below to register links is the same instance
      // that Setup resolves later to create the controller; otherwise the links would be lost.
      Container.Bind<IViewFactory>().To<ViewFactory>().AsSingleton();
      Container.Bind<IViewInjector>().To<ViewInjector>().AsSingleton();

      // My Lessons
      Container.Bind<IMyLessonsController>().To<MyLessonsController>().AsSingleton();
      Container.Bind<IMyLessonsView>().To<MyLessonsView>();
      Container.Bind<IMyLessonsAPIServices>().To<MyLessonsAPIServices>().AsSingleton();
      Container.Bind<IMyLessonsModel>().To<MyLessonsModel>().AsSingleton();
      Container.Bind<ILocalizationService>().To<LocalizationService>().AsSingleton();
      Container.Bind<INoLessonsAvailableController>().To<NoLessonsAvailableController>();
      Container.Bind<INoLessonsAvailableView>().To<NoLessonsAvailableView>();
      Container.Bind<ILessonsListViewController>().To<LessonsListViewController>();
      Container.Bind<ILessonsListView>().To<V1.LessonsList.LessonListView>();
      Container.Bind<ILessonGroupViewController>().To<LessonGroupViewController>();
      Container.Bind<ILessonGroupView>().To<LessonGroupView>();
      Container.Bind<ILessonGroupFactory>().To<LessonGroupFactory>();
      Container.Bind<ILessonGroupModel>().To<LessonGroupModel>();
      Container.Bind<IActivityViewController>().To<ActivityViewController>();
      Container.Bind<IActivityView>().To<ActivityView>();
      Container.Bind<IActivityModel>().To<ActivityModel>();
      Container.Bind<IActivityViewFactory>().To<ActivityViewFactory>();
      Container.Bind<IActivityViewFactoryRequest>().To<ActivityViewFactoryRequest>();
      // Components that ask the container for a loading indicator get the spinner service, not
      // this context's own logging implementation.
      Container.Bind<ILoadingIndicatorService>().To<MyLessonsLoadingSpinnerService>().AsSingleton();
      Container.Bind<IMyLessonsAssetsResolver>().To<MyLessonsAssetResolver>().AsSingleton();
      Container.Bind<INavigationService>().To<MyLessonsNavigationService>().AsSingleton();
      Container.Bind<IMyLessonsAnalyticsService>().To<MyLessonsAnalyticsService>().AsSingleton();

      // Fully qualified to select the pooled scroll rect types in the UIComponents namespace.
      Container.Bind<UIComponents.PooledScrollRect.V1.Interfaces.IPooledScrollRect>().To<UIComponents.PooledScrollRect.V1.Core.PooledScrollRect>();
      Container.Bind<ILessonInfo>().To<LessonInfo>();
      Container.Bind<ILessonGroupItemMutator>().To<LessonGroupItemMutator>();
      Container.Bind<ILessonModelProvider<ILessonGroupModel>>().To<LessonDataProvider<ILessonGroupModel>>();
      Container.Bind<IActivityItemMutator>().To<ActivityItemMutator>();
      Container.Bind<IActivityDataProvider<IActivityModel>>().To<ActivityDataProvider<IActivityModel>>();

      Container.Bind<IText>().To<MyLessonsTextPro>();

      // Resolved only after every Bind call above, so the factory can build any controller and
      // view it has been linked to.
      var viewFactory = Container.Resolve<IViewFactory>();
      viewFactory.Link<IMyLessonsController, IMyLessonsView>();
      viewFactory.Link<INoLessonsAvailableController, INoLessonsAvailableView>();
      viewFactory.Link<ILessonsListViewController, ILessonsListView>();
      viewFactory.Link<ILessonGroupViewController, ILessonGroupView>();
      viewFactory.Link<IActivityViewController, IActivityView>();
    }

    void Setup()
    {
      var viewFactory = Container.Resolve<IViewFactory>();
      // Relies on the IMyLessonsController to IMyLessonsView link made in OnSetupBindings.
      myLessonsController = viewFactory.Create<IMyLessonsController>(centerGameObject);
      // Gives the controller the container so it can resolve the bindings registered above.
      myLessonsController.SetContainer(Container);
    }

    /// <summary>
    /// Only writes the request to the Unity log; the registered spinner service does the actual
    /// display.
    /// </summary>
    public void ShowLoadingSpinner(bool show, string lockID)
    {
      Debug.Log($"ShowLoadingSpinner = {show}, lockID = {lockID}");
    }
  }
}
