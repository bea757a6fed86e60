/*
 * Holds the current parent notification payload and count, with calls to request notifications and
 * dismiss by notification or assessment id.
 */
namespace CYDAVIK.PA.V3.Notifications
{
	using PA.V2;

    public interface IParentAssessmentNotificationService
    {
        ParentNotificationsPayload CurrentPayload { get; }
        int NumberOfNotifications { get; }

		void RequestNotifications();
		void DismissNotification(int notificationId);
        void DismissNotificationForAssesmentId(int assessmentId);
	}
}
