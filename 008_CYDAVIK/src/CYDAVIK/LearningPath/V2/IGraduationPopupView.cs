/*
 * Graduation popup view with level-completed text, continue and hide callbacks, and up and down
 * animations.
 */
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IGraduationPopupView : ILearningPathView
    {
        string LevelCompletedText { get; set; }
        Action OnContinueButtonClicked { get; set; }
        Action OnHidePopupCallback { get; set; }

        void AnimateUp();
        void AnimateDown();
    }
}
