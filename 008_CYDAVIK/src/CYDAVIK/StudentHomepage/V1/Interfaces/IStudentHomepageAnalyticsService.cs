/*
 * Sends homepage page view and named link click analytics events.
 */
namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IStudentHomepageAnalyticsService
    {
        void SendPageView();
        void SendLinkClick(string linkName);

        void CleanUp();
    }
}
