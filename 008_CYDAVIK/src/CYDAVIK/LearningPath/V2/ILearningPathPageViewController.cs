/*
 * Page controller with a single Initialize call.
 */
namespace CYDAVIK.LearningPath.V2
{
    public interface ILearningPathPageViewController : ILearningPathViewController
    {
        void Initialize();
    }
}
