/*
 * Unity view for the popup that lists several activities. It resolves the scroll view's content
 * object as ViewportContent, where controllers parent activity entries, and does no setup of its
 * own.
 */
using CYDAVIK.IOC.V1.UI;

using TMPro;

namespace CYDAVIK.LearningPath.V2
{
    public class ActivityPopupMultiActivityView : View, IActivityPopupMultiActivityView, ILearningPathView
    {
        [ChildReference("Scroll View/Viewport/ActivityContainer/Title")]
        private TMP_Text m_viewportTitle;

        [ChildReference("Scroll View/Viewport/ActivityContainer")]
        public UnityEngine.GameObject ViewportContent { get; protected set; }

        public override void Init() { }

        /// <summary>
        /// Explicit forwards to Unity's coroutine methods for callers that use ILearningPathView.
        /// </summary>
        UnityEngine.Coroutine ILearningPathView.StartCoroutine(System.Collections.IEnumerator co)
        {
            return StartCoroutine(co);
        }

        void ILearningPathView.StopCoroutine(System.Collections.IEnumerator co)
        {
            StopCoroutine(co);
        }
    }
}
