/*
 * One point on the path, not keyed: type, prize flag, play count, and its block and lesson.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface ILearningPathPointInfo
    {
        string Type { get; }
        bool IsPrize { get; }
        int PlayCount { get; }
        ILearningPathBlockInfo Block { get; }
        ILessonInfo Lesson { get; }
    }
}
