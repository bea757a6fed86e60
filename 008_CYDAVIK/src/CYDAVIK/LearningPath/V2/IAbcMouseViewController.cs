/*
 * Controller initialised with an environment key that can trigger the mouse animation.
 */
using CYDAVIK.LearningPath.V2.Core;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IAbcMouseViewController : ILearningPathViewController
    {
        void Init(string environmentKey);
        void TriggerAnimation();
    }
}
