/*
 * Path icon view with a settable complete flag.
 */
namespace CYDAVIK.LearningPath.V2
{
    public interface IPathIconView : ILearningPathView
    {
        bool IsComplete { get; set; }
    }
}
