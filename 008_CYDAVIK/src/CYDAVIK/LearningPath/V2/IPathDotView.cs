/*
 * Path dot view with a dotted-line toggle, a click callback, a current point indicator, an icon
 * set from a controller, and its RectTransform.
 */
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IPathDotView : ILearningPathView
    {
        void SetDottedLineActive(bool isActive);

        Action PathDotClickedCallback { get; set; }

        bool ShowCurrentPointIndicator { get; set; }
        void SetIcon(ILearningPathViewController iconController);

        RectTransform Rect { get; }
    }
}
