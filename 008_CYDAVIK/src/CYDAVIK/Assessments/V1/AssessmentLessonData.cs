/*
 * Per-skill lesson summary for an assessment; AssignLessons walks each entry's Lessons to find
 * unassigned, incomplete lessons.
 */
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1
{
    public class AssessmentLessonData
    {
        public int SkillId;
        public string SkillName;
        public int LessonsCompleted;
        public int LessonsAssigned;
        public int TotalLessons;
        public List<LessonData> Lessons;
    }
}
