/*
 * Wraps notification web calls: UpdateNotifications sends string parameters and
 * DismissNotification removes one by id. Results sit in Payload, beside a settable IsComplete
 * flag.
 */
namespace CYDAVIK.PA.V3.Notifications
{
    using System.Collections.Generic;
    using PA.V2;

    public interface INotificationWebServiceWrapper
    {
        INotificationPayload Payload { get; }
        bool IsComplete { get; set; }

        void UpdateNotifications(Dictionary<string, string> parameters);
        void DismissNotification(int notificationId);
    }
}
