/*
 * A modal that lists parent assessment notifications. Create instantiates the prefab from
 * Resources onto the layer's modal canvas and hides it. BuildItems then clones the inactive item
 * template once per entry in notificationInfo and sets each clone's id and text from GetMessage.
 * Closing raises Closed before the base Modal closes.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.UI;
using UnityEngine;

namespace CYDAVIK.PA.V2.Notifications
{
	/// <summary>
	/// Modal built from the "ParentAssessmentNotificationPopup" resource that lists one
	/// ParentAssessmentNotificationItemView per notification of the payload.
	/// </summary>
	public class ParentAssessmentNotificationPopupView : Modal
	{
		public static readonly string PREFAB_NAME = "ParentAssessmentNotificationPopup";

		public event System.Action Closed;

		private const string TOUR_MESSAGE = "Take a tour of the Assessment Center.";
		/// <summary>
		/// {0} is the user name and {1} is the assessment name.
		/// </summary>
		private const string IN_PROGRESS_MESSAGE = "{0} has not finished the {1} assessment.";
		private const string NEVER_STARTED_MESSAGE = "{0} has not started the {1} assessment.";

		[SerializeField]
		protected TextButton m_closeButton;

		[SerializeField]
		protected Transform m_itemContainer;

		[SerializeField]
		protected ParentAssessmentNotificationItemView m_itemPrefab;

		protected override void Awake()
		{
			base.Awake();
			m_closeButton.onClick.AddListener(OnCancelButton);
		}

		public override void Close()
		{
			// Subscribers hear Closed before the base close runs.
			if (Closed != null)
			{
				Closed.Invoke();
			}
			base.Close();
		}

		public static ParentAssessmentNotificationPopupView Create(UILayer uiLayer)
		{
			GameObject popupObject = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
			ParentAssessmentNotificationPopupView popup = popupObject.GetComponent<ParentAssessmentNotificationPopupView>();
			popupObject.transform.SetParent(uiLayer.modalCanvas.transform, false);
			// The template stays inactive so it never shows as an item itself; BuildItems
			// activates each clone.
			popup.m_itemPrefab.gameObject.SetActive(false);
			popup.Hide();
			return popup;
		}

		/// <summary>
		/// A null payload (no answer from the server yet) leaves the list empty.
		/// </summary>
		public void BuildItems(ParentNotificationsPayload payload)
		{
			if (payload == null || payload.notificationInfo == null)
			{
				return;
			}

			foreach (KeyValuePair<int, ParentNotificationInfo> pair in payload.notificationInfo)
			{
				// Each clone goes under m_itemContainer and keeps its local layout. The dictionary
				// key becomes its notification id.
				ParentAssessmentNotificationItemView item = Instantiate(m_itemPrefab, m_itemContainer, false);
				item.gameObject.SetActive(true);
				item.notificatonId = pair.Key;
				string message = GetMessage(payload, pair.Value);
				// Both the Text label and the TextMeshPro label are filled when present, so an
				// item prefab may use either one.
				if (item.label != null)
				{
					item.label.text = message;
				}
				if (item.labelTMP != null)
				{
					item.labelTMP.text = message;
				}
			}
		}

		private static string GetMessage(ParentNotificationsPayload payload, ParentNotificationInfo info)
		{
			if (info.type == ParentNotificationInfo.ParentNotificationInfoType.TOUR)
			{
				return TOUR_MESSAGE;
			}

			// A user or assessment missing from the maps leaves an empty string, so the message
			// still formats with a blank in place of the name.
			string userName = string.Empty;
			ParentNotificationUserInfo user;
			if (payload.userInfo != null && payload.userInfo.TryGetValue(info.userId, out user))
			{
				userName = user.username;
			}

			string assessmentName = string.Empty;
			ParentNotificationAsssessmentInfo assessment;
			if (payload.assessmentInfo != null && payload.assessmentInfo.TryGetValue(info.assessmentId, out assessment))
			{
				assessmentName = assessment.assessmentName;
			}

			// Any type other than TOUR and IN_PROGRESS gets the never-started wording.
			string format = info.type == ParentNotificationInfo.ParentNotificationInfoType.IN_PROGRESS ? IN_PROGRESS_MESSAGE : NEVER_STARTED_MESSAGE;
			return string.Format(format, userName, assessmentName);
		}
	}
}
