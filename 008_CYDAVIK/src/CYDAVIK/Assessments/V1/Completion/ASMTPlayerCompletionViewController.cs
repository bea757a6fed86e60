/*
 * Drives the player completion screen. On Init it injects its dependencies from the assessment
 * context and asks the completion web service for the current member's result. When the reply
 * arrives, it fills the view and ends the activity. The payload is turned into a
 * CompletionScreenData, whose proficiency level decides how many stars show and which
 * encouragement line appears.
 */
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Completion {
    public class ASMTPlayerCompletionViewController : CompeltionScreenViewController<IASMTPlayerCompletionView>,
        IASMTPlayerCompletionViewController {
        [Inject] private ICommandDispatcher _commandDispatcher;
        [Inject] private IAssessmentCompletionWebService _completionWebService;
        [Inject] private IAssessmentCenterExperienceService _experienceService;
        [Inject] private IAssessmentModalService _modalService;
        [Inject] private IAnalyticsService _analyticsService;
        [Inject] private IAssessmentServicesWrapper _servicesWrapper;
        [Inject] private IAssessmentDataService _dataService;
        [Inject] private IAssessmentNavigationService _navigationService;
        [Inject] private IAssessmentActivityPlayer _activityPlayer;

        private CompletionScreenData _screenData;

        protected override void OnInit() {
            // Injection must come first, because the web service and the services wrapper used on
            // the next line are injected fields.
            Context.GetContext<AssessmentContext>().Container.Injector.Inject(this);
            _completionWebService.GetAssessmentCompletionInfo(
                _servicesWrapper.ProfileService.CurrentMember.m_id,
                _assessmentId,
                _instanceId,
                AssessmentCenterConstants.SUPPORTED_TEMPLATES,
                BuildScreen);
        }

        private void BuildScreen(
            CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<AssessmentCompleteScreenInfoPayload> payload) {
            // The screen data has to exist before Setup reads its proficiency level. EndActivity
            // is called only after the view has been filled.
            _screenData = new CompletionScreenData(payload.m_payload, _assessmentId);
            Setup();
            _activityPlayer.EndActivity(View.Transform);
        }

        private void Setup() {
            View.Banner.SetActive(true);
            View.LeftStar.SetActive(true);
            View.WordsOfEncouragment.gameObject.SetActive(true);
            // Levels 1 and 2 show one star, level 3 shows two and level 4 shows three. Any other
            // level, such as 0, leaves the text as it was, with only the banner and the left star
            // turned on. Stars are only switched on here, never off.
            switch (_screenData.proficiencyLevel)
            {
                case 1:
                case 2:
                    View.WordsOfEncouragment.text = "You Finished!";
                    break;
                case 3:
                    View.MiddleStar.SetActive(true);
                    View.WordsOfEncouragment.text = "Great Job!";
                    break;
                case 4:
                    View.MiddleStar.SetActive(true);
                    View.RightStar.SetActive(true);
                    View.WordsOfEncouragment.text = "Excellent!";
                    break;
            }
        }
    }
}
