/*
 * Command bundling an assessment's experience info payload with its info data for loading. The
 * constructor takes the payload first, while the fields declare the info data first.
 */
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class LoadAssessmentCommand : ICommand {
        public AssessmentInfoData AssessmentInfoData;
        public AssessmentExperienceInfoPayload AssessmentExperienceInfoPayload;

        public LoadAssessmentCommand(AssessmentExperienceInfoPayload assessmentExperienceInfoPayload,
            AssessmentInfoData assessmentInfoData) {
            AssessmentInfoData = assessmentInfoData;
            AssessmentExperienceInfoPayload = assessmentExperienceInfoPayload;
        }
    }
}
