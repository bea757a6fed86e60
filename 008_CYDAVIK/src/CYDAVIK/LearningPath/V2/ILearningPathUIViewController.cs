/*
 * UI controller initialised from environment data that can trigger the mouse animation.
 */
using CYDAVIK.LearningPath.V2.Data;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface ILearningPathUIViewController : ILearningPathViewController
    {
        void Init(ILearningPathEnvironment data);
        void TriggerAbcMouseAnimation();
    }
}
