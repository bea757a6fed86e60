/*
 * Defines the progress states of a path dot and a dot controller with index, world position, point
 * info, interactable and complete flags, and separate Init calls for normal and graduation dots.
 */
using CYDAVIK.LearningPath.V2.Data;
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public enum EPathDotProgressState
    {
        /// <summary>
        /// No values are given, so the states are 0, 1 and 2 in declared order.
        /// </summary>
        Unreachable, Current, Completed
    }

    public interface IPathDotViewController : ILearningPathViewController
    {
        bool IsInteractable { get; set; }
        bool IsComplete { get; set; }
        bool IsGraduation { get; }

        RectTransform Rect { get; }

        void SetProgressState(EPathDotProgressState state);
        Vector3 WorldPosition { get; }
        int Index { get; set; }
        ILearningPathPointInfo PathPointInfo { get; }

        void Init(ILearningPathPointInfo data);
        /// <summary>
        /// Graduation dots take a reachability flag instead of point data.
        /// </summary>
        void InitGraduationDot(bool isReachable);
    }
}
