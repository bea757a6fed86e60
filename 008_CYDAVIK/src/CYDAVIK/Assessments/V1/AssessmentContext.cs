/*
 * Sets up the dependency container for the assessment area. Service interfaces are bound to single
 * shared instances. View interfaces get no singleton flag, and each view controller is linked to
 * its view through the view factory and scoped to this context, with most views loaded from
 * resource paths. OnStart then creates the transmitter handler so it exists before anything asks
 * for it.
 */
using CYDAVIK.Assessments.V1.Completion;
using CYDAVIK.Assessments.V1.MyActivity;
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.IOC.V1;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.Assessments.V1 {
    public class AssessmentContext : SharedContext
    {
        public AssessmentContext()
        {

        }

        protected override void OnSetupBindings() {
            // Base bindings run first, before IViewFactory is resolved from the container.
            base.OnSetupBindings();

            var viewFactory = Container.Resolve<IViewFactory>();
            CYDAVIKLog.Log(AssessmentLogCat.Core,  "AssessmentContext -- OnSetupBindings");
            Container.Bind<IAssessmentServicesWrapper>().To<AssessmentServicesWrapper>().AsSingleton();
            Container.Bind<IAssessmentWebService>().To<AssessmentWebService>().AsSingleton();
            Container.Bind<IAssessmentModalService>().To<AssessmentModalService>().AsSingleton();
            // As a singleton, one experience service adds its command listeners once, in its
            // constructor.
            Container.Bind<IAssessmentCenterExperienceService>().To<AssessmentCenterExperienceService>().AsSingleton();
            Container.Bind<IProfileService>().To<ProfileService>().AsSingleton();
            Container.Bind<IAssessmentDataService>().To<AssessmentDataService>().AsSingleton();
            Container.Bind<IMyActivityDataService>().To<MyActivityDataService>().AsSingleton();
            Container.Bind<IAssessmentNavigationService>().To<AssessmentNavigationService>().AsSingleton();
            Container.Bind<IAssessmentZoneViewFactory>().To<AssessmentZoneViewFactory>().AsSingleton();
            Container.Bind<IAssessmentLoadingIndicatorService>().To<AssessmentLoadingIndicatorService>().AsSingleton();
            Container.Bind<IAnalyticsService>().To<AssessmentAnalyticsService>().AsSingleton();
            // Bound to its own concrete type, so it is resolved by class rather than by interface,
            // as OnStart does.
            Container.Bind<AssessmentTransmitterHandler>().To<AssessmentTransmitterHandler>().AsSingleton();
            Container.Bind<IShell>().To<ShellWrapper>().AsSingleton();
            Container.Bind<IAssessmentActivityPlayer>().To<AssessmentActivityPlayer>().AsSingleton();

            Container.Bind<IAssessmentCompletionWebService>().To<AssessmentCompletionWebService>().AsSingleton();
            Container.Bind<IMyActivityWebService>().To<MyActivityWebService>().AsSingleton();
            Container.Bind<IMyActivityViewController>().To<MyActivityViewController>().AsSingleton();
            // The view has no AsSingleton, unlike its controller; its prefab comes from the
            // MyActivityMain resource.
            Container.Bind<IMyActivityView>().To<MyActivityView>();
            viewFactory.Link<IMyActivityViewController, IMyActivityView>().Scoped<AssessmentContext>();
            viewFactory.BindViewFromResources<IMyActivityView>("MyActivityMain");

            // Two named bindings of the same base type; a resolver picks the page builder by the
            // name Home or SkillIndex.
            Container.Bind<MyActivityPageBuilder>("Home").To<MyActivityHomePageBuilder>().AsSingleton();
            Container.Bind<MyActivityPageBuilder>("SkillIndex").To<MyActivitySkillIndexPageBuilder>().AsSingleton();

            // Neither the top bar controller nor its view is marked AsSingleton, and no resource
            // path is bound for this view here.
            Container.Bind<ITopBarViewController>().To<TopBarViewController>();
            Container.Bind<ITopBarView>().To<TopBarView>();
            viewFactory.Link<ITopBarViewController, ITopBarView>().Scoped<AssessmentContext>();

            Container.Bind<IASMTPlayerCompletionView>().To<ASMTPlayerCompletionView>();
            Container.Bind<IASMTPlayerCompletionViewController>().To<ASMTPlayerCompletionViewController>().AsSingleton();
            viewFactory.Link<IASMTPlayerCompletionViewController, IASMTPlayerCompletionView>().Scoped<AssessmentContext>();
            viewFactory.BindViewFromResources<IASMTPlayerCompletionView>("UI/ASMTPlayerCompleteTheme");

            Container.Bind<ICompletionScreenTheme0>().To<CompletionScreenTheme0View>();
            Container.Bind<ICompletionScreenTheme0ViewController>().To<CompletionScreenTheme0ViewController>().AsSingleton();
            viewFactory.Link<ICompletionScreenTheme0ViewController, ICompletionScreenTheme0>().Scoped<AssessmentContext>();
            viewFactory.BindViewFromResources<ICompletionScreenTheme0>("UI/CompleteTheme0Balloons");
        }

        protected override void OnStart() {
            base.OnStart();
            // Resolving the singleton here creates it at start rather than at first use; the
            // returned instance is not kept.
            Container.Resolve<AssessmentTransmitterHandler>();
        }
    }
}
