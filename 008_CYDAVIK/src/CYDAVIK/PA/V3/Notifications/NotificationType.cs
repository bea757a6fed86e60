/*
 * Notification kinds; ParentAssessmentNotification is currently the only member.
 */
namespace CYDAVIK.PA.V3.Notifications
{
	public enum NotificationType
	{
        ParentAssessmentNotification,
    }
}
