/*
 * Prize item controller initialised from a lesson prize that can also be reset.
 */
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2
{
    public interface IPrizePopupItemViewController : ILearningPathViewController
    {
        void Reset();
        void Init(ILessonPrizeInfo prize);        
    }
}
