/*
 * Scrolls a list view's Content child so that a given element lines up with the scroll rect.
 * ScrollTo looks up the ScrollRect on the same GameObject each time it is called, and the move is
 * applied through DOTween.
 */
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Assessments.V1;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CYDAVIK.PA.V4.Center
{
	public class AssessmentCenterListView : View, IAssessmentCenterListView
	{

        private ScrollRect _scroll;

		[ChildReference("Content")]
		public GameObject Container
		{
			get;
			set;
		}

        public void ScrollTo(RectTransform target)
        {
            // Looked up on every call and stored in _scroll; when no ScrollRect is found, a
            // warning is logged and nothing moves.
            _scroll = GetComponent<ScrollRect>();

            if (_scroll == null)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "Could not find scroll rect!");
                return;
            }

            SetScrollPosition(target);
        }

        private void ScrollToTop()
        {
            StopAllCoroutines();
            _scroll.verticalNormalizedPosition = 1.0f;
        }

        private void SetScrollPosition(RectTransform element)
        {
            if (element == null)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "No valid element to scroll to");
                return;
            }

            // Forces pending layout so the positions read below reflect the current content.
            Canvas.ForceUpdateCanvases();
            RectTransform contentPanel = Container.transform as RectTransform;
            Vector2 contentPanelPos_v = (_scroll.transform.InverseTransformPoint(contentPanel.position));
            Vector2 selectedChildPos_v = (_scroll.transform.InverseTransformPoint(element.position));
            // Both positions are in the scroll rect's local space. Keeping the content's x and
            // subtracting the element's y from the content's y shifts the list by the element's
            // offset: a content y of 0 and an element y of -300 give 300.
            Vector2 anchoredPos = new Vector2(contentPanelPos_v.x, contentPanelPos_v.y - selectedChildPos_v.y);

            DoScrollTween(anchoredPos);
        }

        private void DoScrollTween(Vector2 anchoredPos)
        {
            RectTransform containerTransform = Container.transform as RectTransform;
            // The duration is zero, so the content jumps to the new position with no visible
            // animation.
            DOTween.To(() => containerTransform.anchoredPosition, (pos) => containerTransform.anchoredPosition = pos, anchoredPos, 0.0f);
        }
	}
}
