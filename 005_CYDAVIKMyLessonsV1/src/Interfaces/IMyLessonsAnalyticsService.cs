/*
 * Analytics hooks: a page view sent on screen setup, a named link click, and cleanup.
 */
namespace CYDAVIK.MyLessons.V1.Interfaces
{
    public interface IMyLessonsAnalyticsService
    {
        void SendPageView();
        void SendLinkClick(string linkName);
        void CleanUp();
    }
}
