/*
 * Error popup view with continue and go-to button callbacks and an upward animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.LearningPath.V2
{
    public interface IBuildPathErrorPopupView : ILearningPathView
    {
        Action ContinueButtonClickCallback { get; set; }
        Action GoToButtonClickCallback { get; set; }

        void AnimateUp();
    }
}
