/*
 * Command carrying the id of the assessment that handlers should reset.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class AssessmentResetCommand : ICommand {
        public AssessmentResetCommand(int assessmentId) {
            AssessmentId = assessmentId;
        }

        public int AssessmentId { get; set; }
    }
}
