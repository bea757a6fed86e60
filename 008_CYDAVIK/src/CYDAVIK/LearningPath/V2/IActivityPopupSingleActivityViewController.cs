/*
 * Shows one activity with or without a play count, or hides the popup.
 */
using CYDAVIK.LearningPath.V2.Data;

namespace CYDAVIK.LearningPath.V2
{
    public interface IActivityPopupSingleActivityViewController: ILearningPathViewController
    {
        void Show(IActivityInfo activityInfo, int playCount);
        void Show(IActivityInfo activityInfo);
        void Hide();
    }
}
