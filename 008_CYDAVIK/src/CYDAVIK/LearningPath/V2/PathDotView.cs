/*
 * Lets one path dot toggle its child objects (dotted line, highlight, icon container and
 * current-point marker) and report clicks. A click is forwarded to PathDotClickedCallback, which
 * the dot's controller assigns. Init hides all four children and registers the button handler
 * again.
 */
using CYDAVIK.IOC.V1.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.LearningPath.V2
{
    public class PathDotView : IOC.V1.UI.View, IPathDotView
    {
        [ChildReference]
        Button _dotButton;
        [ChildReference]
        RectTransform _rect;
        [ChildReference("DottedLine")]
        GameObject _dottedLine;
        [ChildReference("Highlight")]
        GameObject _highlight;
        [ChildReference("IconContainer")]
        GameObject _iconContainer;
        [ChildReference("CurrentPoint")]
        GameObject _currentPoint;

        /// <summary>
        /// The highlight and icon container flags read and write their GameObjects' active state
        /// directly.
        /// </summary>
        public bool IsHighlightActive
        {
            get { return _highlight.activeSelf; }
            set { _highlight.SetActive(value); }
        }

        public bool IsIconContainerActive
        {
            get { return _iconContainer.activeSelf; }
            set { _iconContainer.SetActive(value); }
        }

        public Action PathDotClickedCallback { get; set; }

        public RectTransform Rect { get { return _rect; } }

        public void SetDottedLineActive(bool isActive)
        {
            _dottedLine.SetActive(isActive);
        }

        public bool ShowCurrentPointIndicator
        {
            set { _currentPoint.SetActive(value); }
            get { return _currentPoint.activeSelf; }
        }

        /// <summary>
        /// Removing the listeners before adding keeps one click handler even if Init runs again.
        /// </summary>
        public override void Init()
        {
			_dottedLine.SetActive(false);
            _highlight.SetActive(false);
            _iconContainer.SetActive(false);
            _currentPoint.SetActive(false);

            _dotButton.onClick.RemoveAllListeners();
            _dotButton.onClick.AddListener(DotButtonClickedHandler);
        }

        /// <summary>
        /// Turns on the container and places the icon controller's view under it, so the dot's icon
        /// becomes visible.
        /// </summary>
        public void SetIcon(ILearningPathViewController iconController)
        {
            _iconContainer.SetActive(true);
            iconController.SetParent(_iconContainer);
        }

        /// <summary>
        /// With no callback assigned, a click does nothing.
        /// </summary>
        private void DotButtonClickedHandler()
        {
            if (PathDotClickedCallback != null)
            {
                PathDotClickedCallback();
            }
        }
    }
}
