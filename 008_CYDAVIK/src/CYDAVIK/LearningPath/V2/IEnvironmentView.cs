/*
 * Environment view giving path dot GameObjects by index, where PathDotCount sets the range of
 * valid indices. It also exposes the world positions of the path start and end, handlers for the
 * next and previous buttons, and settable flags for moving to the next or previous environment.
 */
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.Events;
using IView = CYDAVIK.IOC.V1.UI.IView;

namespace CYDAVIK.LearningPath.V2
{
    public interface IEnvironmentView : ILearningPathView
    {
        GameObject GetPathDot(int index);

        Vector3 PathStartWorldPosition { get; }
        Vector3 PathEndWorldPosition { get; }

        void SetNextButtonOnClick(UnityAction onClick);
        void SetPreviousButtonOnClick(UnityAction onClick);

        int PathDotCount { get; }

        bool CanMoveToNextEnvironment { get; set; }
        bool CanMoveToPreviousEnvironment { get; set; }
    }
}
