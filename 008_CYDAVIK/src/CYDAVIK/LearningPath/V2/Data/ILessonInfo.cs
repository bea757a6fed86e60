/*
 * Keyed lesson with sequence, name and type, its blocks, printables and prizes, and a writable
 * HasPrizeBeenClaimed flag.
 */
using CYDAVIK.LearningPath.V2.Payload;

namespace CYDAVIK.LearningPath.V2.Data
{
    public interface ILessonInfo : IKeyedPayloadInfo
    {
        int Sequence { get; }
        string Name { get; }
        string Type { get; }
        bool HasPrizeBeenClaimed { get; set; }

        ILearningPathBlockInfo[] Blocks { get; }
        /// <summary>
        /// Printables share the IActivityInfo type with ordinary activities.
        /// </summary>
        IActivityInfo[] Printables { get; }
        ILessonPrizeInfo[] Prizes { get; }
    }
}
