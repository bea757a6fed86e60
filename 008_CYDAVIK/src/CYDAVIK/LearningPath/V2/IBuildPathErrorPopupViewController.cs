/*
 * Controller that shows the build path error popup.
 */
using CYDAVIK.LearningPath.V2.Core;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IBuildPathErrorPopupViewController : ILearningPathViewController
    {
        void Show();
    }
}
