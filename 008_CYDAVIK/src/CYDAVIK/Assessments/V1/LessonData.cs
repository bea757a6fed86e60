/*
 * One lesson with assignment and completion flags; AssignLessons picks lessons where both flags
 * are false.
 */
using System.Collections.Generic;

namespace CYDAVIK.Assessments.V1
{
    public class LessonData
    {
        public int LessonId;
        public string Name;
        public bool IsAssigned;
        public bool IsComplete;
        public float Progress;
        public List<ActivityData> ActivityData;
    }
}
