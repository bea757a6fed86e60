/*
 * Completion screen controller for theme 0. Like the player version, it injects its services from
 * the assessment context and requests completion info. Instead of building the screen itself, it
 * hands the whole response, the assessment id and the post-build callback to its view.
 */
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Assessments.V1.Completion {
    public interface ICompletionScreenTheme0ViewController : ICompeltionScreenViewController {
    }

    public class CompletionScreenTheme0ViewController :
        CompeltionScreenViewController<ICompletionScreenTheme0>, ICompletionScreenTheme0ViewController {
        [Inject] private ICommandDispatcher _commandDispatcher;
        [Inject] private IAssessmentCompletionWebService _completionWebService;
        [Inject] private IAssessmentCenterExperienceService _experienceService;
        [Inject] private IAssessmentModalService _modalService;
        [Inject] private IAnalyticsService _analyticsService;
        [Inject] private IAssessmentServicesWrapper _servicesWrapper;
        [Inject] private IAssessmentDataService _dataService;
        [Inject] private IAssessmentNavigationService _navigationService;

        protected override void OnInit() {
            CYDAVIKLog.Log(AssessmentLogCat.Completion, "CompletionScreen Init()");
            // Injection has to come before the request, because it fills in the services wrapper
            // and the web service used next.
            Context.GetContext<AssessmentContext>().Container.Injector.Inject(this);
            _completionWebService.GetAssessmentCompletionInfo(
                _servicesWrapper.ProfileService.CurrentMember.m_id,
                _assessmentId,
                _instanceId,
                AssessmentCenterConstants.SUPPORTED_TEMPLATES,
                OnReceivedCompletionData);
        }

        private void OnReceivedCompletionData(
            CYDAVIKWebServicesResponse<AssessmentCompleteScreenInfoPayload> payload) {
            // The view receives the raw response rather than parsed screen data, so any parsing
            // happens in the view.
            View.BuildScreen(_assessmentId, _postBuildCallback, payload);
        }
    }
}
