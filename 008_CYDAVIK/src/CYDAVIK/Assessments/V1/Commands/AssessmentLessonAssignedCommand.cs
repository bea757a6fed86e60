/*
 * Command pairing an assessment id with the ids of the lessons assigned to it.
 */
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.Assessments.V1.Commands {
    public class AssessmentLessonAssignedCommand : ICommand {
        public int[] lessonIds;
        public int AssessmentId;

        public AssessmentLessonAssignedCommand(int assessmentId, int[] lessons = null) {
            AssessmentId = assessmentId;
            // A null or omitted lessons argument becomes an empty array, so lessonIds is not null
            // right after construction.
            if (lessons != null) {
                lessonIds = lessons;
            } else {
                lessonIds = new int[0];
            }
        }
    }
}
