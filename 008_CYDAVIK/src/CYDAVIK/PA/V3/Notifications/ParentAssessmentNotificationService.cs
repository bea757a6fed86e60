/*
 * Adapts the NotificationService singleton to IParentAssessmentNotificationService and always
 * passes the ParentAssessmentNotification type. The payload and the count are read from the
 * singleton on every access and never cached here.
 */
using System.Collections.Generic;

namespace CYDAVIK.PA.V3.Notifications
{
	using PA.V2;

    /// <summary>
    /// The parent assessment notifications as kept by the NotificationService singleton.
    /// </summary>
    public class ParentAssessmentNotificationService : IParentAssessmentNotificationService
    {
        public ParentNotificationsPayload CurrentPayload
        {
            get
            {
                return NotificationService.Instance.GetNotificationPayloadByType<ParentNotificationsPayload>(NotificationType.ParentAssessmentNotification);
            }
        }

        public int NumberOfNotifications
        {
            get
            {
                return NotificationService.Instance.GetNotificationCountByType(NotificationType.ParentAssessmentNotification);
            }
        }

		public void RequestNotifications()
		{
			NotificationService.Instance.UpdateNotificationsByType(NotificationType.ParentAssessmentNotification);
		}

		public void DismissNotification(int notificationId)
		{
			NotificationService.Instance.DismissNotification(NotificationType.ParentAssessmentNotification, notificationId);
		}

        /// <summary>
        /// Dismisses every notification of the current payload that belongs to the assessment.
        /// </summary>
        public void DismissNotificationForAssesmentId(int assessmentId)
        {
            // Reads the payload once so the loop works on one reference.
            ParentNotificationsPayload payload = CurrentPayload;
            if (payload == null || payload.notificationInfo == null)
            {
                return;
            }

            // The ids are collected first so that no dismissal runs while notificationInfo is
            // being enumerated.
            List<int> ids = new List<int>();
            foreach (KeyValuePair<int, ParentNotificationInfo> pair in payload.notificationInfo)
            {
                if (pair.Value.assessmentId == assessmentId)
                {
                    ids.Add(pair.Key);
                }
            }

            // Each match is dismissed on its own through DismissNotification; when nothing
            // matches, no call is made.
            foreach (int id in ids)
            {
                DismissNotification(id);
            }
        }
	}
}
