/*
 * Dependency-injection context for the student homepage. It registers the homepage's views,
 * controllers, models and services, and links each controller interface to its view in the view
 * factory. On start it creates the homepage controller on a serialized parent object, and on
 * destroy it undoes that work. Setup resolves the view factory from this container, so it depends
 * on the bindings and links made in OnSetupBindings. While the homepage exists, the shared
 * BackgroundHandler object is hidden; CleanUp shows it again.
 */
namespace CYDAVIK.StudentHomepage.V1
{
    using CYDAVIK.KrakenIoc.Core.V1;
    /// <summary>
    /// StudentHomepageContext class definition.
    /// </summary>
    public class StudentHomepageContext : Context
    {
        /// <summary>
        /// Parent object passed to the view factory when the homepage controller and its view are
        /// created; it is assigned in the Inspector.
        /// </summary>
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _centerGameObject;

        /// <summary>
        /// Holds the controller returned by the view factory in Setup; CleanUp sets it to null.
        /// </summary>
        private Interfaces.IStudentHomepageController studentHomepageController;

        /// <summary>
        /// Start this instance.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            Setup();
        }

        /// <summary>
        /// Setups the bindings.
        /// </summary>
        protected override void OnSetupBindings()
        {
            base.OnSetupBindings();

            // The factory and injector are bound as singletons, so the factory resolved below for
            // the Link calls is the same one that Setup resolves and that
            // StudentHomepageController receives by injection.
            this.Container.Bind<UIServices.V1.Interfaces.IViewFactory>().To<UIServices.V1.Core.ViewFactory>().AsSingleton();
            this.Container.Bind<UIServices.V1.Interfaces.IViewInjector>().To<UIServices.V1.Core.ViewInjector>().AsSingleton();

            // Setup Bindings for App
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageView>().To<StudentHomepageView>();
            // Views and the tap-and-hold handler are bound without AsSingleton, while the
            // controllers, models and services are singletons shared by every object injected from
            // this container.
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageController>().To<StudentHomepageController>().AsSingleton();
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageModel>().To<StudentHomepageModel>().AsSingleton();

            // Setup Bindings for My Lessons Button Component
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IMyLessonsButtonView>().To<UI.MyLessonsButtonView>();
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IMyLessonsButtonController>().To<CYDAVIK.StudentHomepage.V1.Interfaces.MyLessonsButtonController>().AsSingleton();
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IMyLessonsButtonModel>().To<CYDAVIK.StudentHomepage.V1.UI.MyLessonsButtonModel>().AsSingleton();

            // Setup Bindings for My Tickets Button Component
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IMyTicketsButtonView>().To<UI.MyTicketsButtonView>();
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IMyTicketsButtonController>().To<CYDAVIK.StudentHomepage.V1.Interfaces.MyTicketsButtonController>().AsSingleton();

            // Setup service
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageAPIService>().To<CYDAVIK.StudentHomepage.V1.StudentHomepageAPIService>().AsSingleton();

            // Setup service for web services
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IStudentWebServicesProvider>().To<CYDAVIK.StudentHomepage.V1.Services.StudentWebServicesProvider>().AsSingleton();

            // Setup service for analytics
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageAnalyticsService>().To<CYDAVIK.StudentHomepage.V1.StudentHomepageAnalyticsService>().AsSingleton();

            // Setup service for audio
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageAudioService>().To<CYDAVIK.StudentHomepage.V1.StudentHomepageAudioService>().AsSingleton();

            // Setup handler for long press for audio
            this.Container.Bind<CYDAVIK.StudentHomepage.V1.Interfaces.ITapAndHoldSoundHandler>().To<UI.TapAndHoldSoundHandler>();

            // Link all views (prefabs) and controllers
            UIServices.V1.Interfaces.IViewFactory viewFactory = this.Container.Resolve<UIServices.V1.Interfaces.IViewFactory>();
            // Each Link pairs a controller interface with its view interface.
            // StudentHomepageController calls Create for the My Lessons and My Tickets button
            // controllers, so those pairs need links here as well as the homepage pair.
            viewFactory.Link<CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageController, CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageView>();
            viewFactory.Link<CYDAVIK.StudentHomepage.V1.Interfaces.IMyLessonsButtonController, CYDAVIK.StudentHomepage.V1.Interfaces.IMyLessonsButtonView>();
            viewFactory.Link<CYDAVIK.StudentHomepage.V1.Interfaces.IMyTicketsButtonController, CYDAVIK.StudentHomepage.V1.Interfaces.IMyTicketsButtonView>();
        }

        private void Setup()
        {
            UIServices.V1.Interfaces.IViewFactory viewFactory = this.Container.Resolve<UIServices.V1.Interfaces.IViewFactory>();
            // Creates the homepage controller for _centerGameObject and keeps the reference until
            // CleanUp.
            studentHomepageController = viewFactory.Create<CYDAVIK.StudentHomepage.V1.Interfaces.IStudentHomepageController>(this._centerGameObject);

            // BackgroundHandler.instance is checked for null before use; it is hidden while the
            // homepage shows and reactivated in CleanUp.
            if(BackgroundHandler.instance != null)
            {
                BackgroundHandler.instance.gameObject.SetActive(false);
            }
        }

        protected override void OnDestroyed()
        {
            base.OnDestroyed();
            CleanUp();
        }

        private void CleanUp()
        {
            // Reverses Setup: the background hidden there is shown again when the context is
            // destroyed.
            if (BackgroundHandler.instance != null)
            {
                BackgroundHandler.instance.gameObject.SetActive(true);
            }

            // clear variables (probably unnecessary, but safe)
            Interfaces.IStudentWebServicesProvider swsProvider = this.Container.Resolve<Interfaces.IStudentWebServicesProvider>();
            swsProvider = null;

            // The analytics, audio and API services are singletons, so Resolve returns the same
            // instances the controllers used, and each one's CleanUp runs here.
            Interfaces.IStudentHomepageAnalyticsService analyticsService = this.Container.Resolve<Interfaces.IStudentHomepageAnalyticsService>();
            analyticsService.CleanUp();
            analyticsService = null;

            Interfaces.IStudentHomepageAudioService audioService = this.Container.Resolve<Interfaces.IStudentHomepageAudioService>();
            audioService.CleanUp();
            audioService = null;

            Interfaces.IStudentHomepageAPIService apiService = this.Container.Resolve<Interfaces.IStudentHomepageAPIService>();
            apiService.CleanUp();
            apiService = null;

            this.studentHomepageController = null;
        }
    }
}
