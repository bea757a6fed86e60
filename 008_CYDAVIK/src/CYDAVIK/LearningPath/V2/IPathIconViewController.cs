/*
 * Path icon controller that marks its icon complete or not complete.
 */
using CYDAVIK.LearningPath.V2.Core;

namespace CYDAVIK.LearningPath.V2
{
    public interface IPathIconViewController : ILearningPathViewController
    {
        void SetComplete(bool isComplete);
    }
}
