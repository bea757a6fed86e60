/*
 * Popup view exposing one activity's container, a settable play count and a way to disable stars.
 */
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IActivityPopupSingleActivityView : ILearningPathView
    {
        GameObject ActivityContainer { get; }
        int PlayCount { get; set; }

        void DisableStars();
    }
}
