/*
 * Per-lesson metadata from the payload. MyLessonsModel sorts lessons by AssignedTimestamp parsed
 * as an int, newest first, and treats a lesson as completed when CompletedTimestamp is non-empty.
 */
namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface ILessonInfo
    {
        string ModelLessonId { get; set; }
        string MemberLessonId { get; set; }
        string Name { get; set; }
        string InstanceType { get; set; }
        string TeacherPathLessonInstanceId { get; set; }
        string AssignedTimestamp { get; set; }
        string CompletedTimestamp { get; set; }
        string StartedTimestamp { get; set; }
        bool NewLesson { get; set; }
    }
}
