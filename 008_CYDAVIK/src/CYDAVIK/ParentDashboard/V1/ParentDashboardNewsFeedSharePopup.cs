/*
 * Shows a popup for one clicked news feed event, keeping that event until the popup hides and
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.ParentDashboard.V1
{
	public class ParentDashboardNewsFeedSharePopup : MonoBehaviour
	{
		private ParentDashBoardEvents m_currentEvent;

		public void ShowSharePopup(ParentDashBoardEvents eventClicked)
		{
			m_currentEvent = eventClicked;
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Deactivates, then destroys the popup, so each instance shows only once.
		/// </summary>
		public void HideSharePopup()
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
		}

	}
}
