/*
 * Forwards learning path analytics to the AnalyticsReceiver singleton and logs each send with the
 * current frame number. Page views pass the event through unchanged. Link clicks send only the
 * link name, with null and false for the remaining arguments.
 */
using CYDAVIK.Analytics.V1;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public class AnalyticsDispatcher : MonoBehaviour, IAnalyticsDispatcher
    {
        public void SendPageView(ViewAnalyticsEvent pageView)
        {
            Debug.Log($"Sending page view analytics for Learning Path - frame: {Time.frameCount}".LC_YELLOW());
            
            AnalyticsReceiver.instance.LogEvent(pageView);
        }

        public void SendLinkClick(string linkName)
        {
            Debug.Log($"Sending LinkClick from Learning Path: {linkName} frame: {Time.frameCount}".LC_YELLOW());

            AnalyticsReceiver.instance.LogClickEvent(linkName, null, null, false, null);
        }
    }
}
