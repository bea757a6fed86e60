/*
 * Pairs an assessment with its recommended lessons grouped by skill.
 */
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1
{
    public class AssessmentAssignmentLessonData
    {
        public AssessmentData AssessmentData;
        public List<LessonActivityData> ActivityData;
    }
}
