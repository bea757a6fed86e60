/*
 * Mutable implementation of ILessonInfo with only auto-properties. SortLessons in MyLessonsModel
 * runs int.Parse on AssignedTimestamp, so a null, non-numeric or out-of-int-range value throws
 * during sorting.
 */
using CYDAVIK.MyLessons.V1.Interfaces;

namespace CYDAVIK.MyLessons.V1
{
    public class LessonInfo : ILessonInfo
    {
        public string ModelLessonId { get; set; }
        public string MemberLessonId { get; set; }
        public string Name { get; set; }
        public string InstanceType { get; set; }
        public string TeacherPathLessonInstanceId { get; set; }
        public string AssignedTimestamp { get; set; }
        public string CompletedTimestamp { get; set; }
        public string StartedTimestamp { get; set; }
        public bool NewLesson { get; set; }
    }
}
