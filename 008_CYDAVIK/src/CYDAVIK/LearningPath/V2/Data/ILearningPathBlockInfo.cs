/*
 * Keyed path block with name, type, do count, printable flag, its lesson and its activities.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface ILearningPathBlockInfo : IKeyedPayloadInfo
    {
        string Name { get; }
        string Type { get; }
        int DoCount { get; }
        bool IsPrintable { get; }

        ILessonInfo Lesson { get; }
        IActivityInfo[] Activities { get; }
    }
}
