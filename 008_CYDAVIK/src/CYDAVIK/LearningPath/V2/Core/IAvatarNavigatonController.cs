/*
 * Keeps an ordered set of navigation points, added as positions or as path dots, and moves the
 * avatar given to Init between them by index, by single step, or to either end of the path.
 * CurrentDot exposes the dot at the current point, and ClearPath empties the point set.
 */
using CYDAVIK.LearningPath.V2.Core;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Core
{
    public interface IAvatarNavigatonController
    {
        IPathDotViewController CurrentDot { get; }

        void Init(ILearningPathAvatar avatar);

        void SetCurrentNavIndex(int navIndex);
        void SetCurrentPositionToStart();
        void SetCurrentPositionToEnd();

        void MoveToPreviousIndex();
        void MoveToNextIndex();
        void MoveToIndex(int navIndex);
        void MoveToPathStart();
        void MoveToPathEnd();

        void ClearPath();
        void AddNavPoint(Vector3 position);
        void AddNavPoint(IPathDotViewController dot);
    }
}
