/*
 * Bundles the assessment services behind one interface. The web, modal and experience services are
 * read-only, while the profile, data and navigation services can be reassigned.
 */
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.WebService;
using UnityEngine;

namespace CYDAVIK.Assessments.V1
{
    public interface IAssessmentServicesWrapper
    {
        IAssessmentWebService AssessmentWebService { get; }

        IAssessmentModalService AssessmentModalService { get; }

        IAssessmentCenterExperienceService AssessmentCenterExperienceService { get; }

        IProfileService ProfileService { get; set; }

        IAssessmentDataService AssessmentDataService { get; set; }

        IAssessmentNavigationService AssessmentNavigationService { get; set; }
    }
}
