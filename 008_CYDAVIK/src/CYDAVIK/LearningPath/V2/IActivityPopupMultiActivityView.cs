/*
 * Popup view exposing its viewport content GameObject for multiple activities.
 */
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IActivityPopupMultiActivityView : ILearningPathView
    {
        GameObject ViewportContent { get; }
    }
}
