/*
 * Sends page view events, and link clicks by name.
 */
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.LearningPath.V2
{
    public interface IAnalyticsDispatcher
    {
        void SendPageView(ViewAnalyticsEvent pageView);
        void SendLinkClick(string linkName);
    }
}
