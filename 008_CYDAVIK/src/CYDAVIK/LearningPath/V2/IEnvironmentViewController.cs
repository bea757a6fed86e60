/*
 * Controller initialised with the environment data it presents.
 */
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.LearningPath.V2.Data;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IEnvironmentViewController : ILearningPathViewController
    {
        void Init(ILearningPathEnvironment data);
    }
}
