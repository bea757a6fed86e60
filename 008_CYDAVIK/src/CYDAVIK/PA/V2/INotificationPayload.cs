/*
 * Notification set exposing its count and removal of a notification by id.
 */
namespace CYDAVIK.PA.V2
{
    public interface INotificationPayload
    {
        int NotificationCount { get; }

        void RemoveNotification(int notificationId);
    }
}
