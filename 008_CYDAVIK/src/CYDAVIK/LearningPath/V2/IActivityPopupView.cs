/*
 * Popup view with single- and multi-activity containers, shown at a target RectTransform, with a
 * completed flag and a close-complete callback.
 */
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IActivityPopupView : ILearningPathView
    {
        GameObject SingleActivity { get; }
        GameObject MultiActivity { get; }

        Action CloseCompleteCallback { get; set; }
        bool IsCompleted { get; set; }

        void Show(RectTransform target);
        void Hide();
    }
}
