/*
 * Shows a popup for an array of activities, or hides it.
 */
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2
{
    public interface IActivityPopupMultiActivityViewController: ILearningPathViewController
    {
        void Show(IActivityInfo[] activityInfo);
        void Hide();
    }
}
