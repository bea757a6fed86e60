/*
 * Groups six assessment services into one object. Each property is filled by property injection
 * through the Inject attribute, so a consumer can take this single wrapper instead of six separate
 * dependencies.
 */
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.KrakenIoc.Core.V1;

namespace CYDAVIK.Assessments.V1
{
    public class AssessmentServicesWrapper : IAssessmentServicesWrapper
    {
        [Inject]
        public IAssessmentWebService AssessmentWebService { get; set; }

        [Inject]
        public IAssessmentModalService AssessmentModalService { get; set; }

        [Inject]
        public IAssessmentCenterExperienceService AssessmentCenterExperienceService { get; set; }

        [Inject]
        public IProfileService ProfileService { get; set; }

        [Inject]
        public IAssessmentDataService AssessmentDataService { get; set; }

        [Inject]
        public IAssessmentNavigationService AssessmentNavigationService { get; set; }


        /// <summary>
        /// The constructor sets nothing, so every property stays null until injection has run on
        /// the instance.
        /// </summary>
        public AssessmentServicesWrapper()
        {
        }
    }
}
