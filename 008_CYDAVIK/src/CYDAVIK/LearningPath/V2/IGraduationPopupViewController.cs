/*
 * Controller with Init and a Show call driven by a ShowGraduationPopupCommand.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.LearningPath.V2.Core;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IGraduationPopupViewController : ILearningPathViewController
    {
        void Init();
        void Show(ShowGraduationPopupCommand command);
    }
}
