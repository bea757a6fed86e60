/*
 * Opens the activity popup at a target RectTransform, either as one completed activity with its
 * play count or as a preview of several activities, and raises OnPopupCloseComplete for listeners.
 */
using CYDAVIK.LearningPath.V2.Data;
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IActivityPopupViewController : ILearningPathViewController
    {
        event Action OnPopupCloseComplete;

        void ShowCompleted(RectTransform target, IActivityInfo activity, int playcount);
        void ShowPreview(RectTransform target, IActivityInfo[] activity);
    }
}
