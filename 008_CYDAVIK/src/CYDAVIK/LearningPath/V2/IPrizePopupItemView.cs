/*
 * Prize item view with a toggle callback taking the new bool value, an image texture and a cleanup
 * call.
 */
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IPrizePopupItemView : ILearningPathView
    {
        Action<bool> ToggleValueChangedCallback { get; set; }
        Texture Image { get; set; }

        void Cleanup();
    }
}
