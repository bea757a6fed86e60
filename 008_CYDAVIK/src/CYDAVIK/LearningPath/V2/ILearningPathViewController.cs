/*
 * Base path controller adding SetParent, which takes a parent GameObject.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.LearningPath.V2.Core;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface ILearningPathViewController : IViewController
    {
        void SetParent(GameObject parentGo);

    }
}
