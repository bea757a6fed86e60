/*
 * Notification row in a list. A click on any configured button dismisses the notification once
 * through the injected service. The row then shows a checkmark, fades out over half a second and
 * destroys its GameObject. The service is injected from PAContext in Awake.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PA.V1;
using CYDAVIK.PA.V3;

using CYDAVIK.PA.V3.Notifications;
using System.Collections;
using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.PA.V2.Notifications
{
	public class ParentAssessmentNotificationItemView : MonoBehaviour, IPointerClickHandler
	{
		/// <summary>
		/// This guard sends the dismissal only once, even when several buttons or repeated clicks
		/// fire.
		/// </summary>
		private bool m_didDismiss = false;

		[SerializeField]
		protected CanvasGroup m_canvasGroup;

		[SerializeField]
		protected Button[] m_clickableListeners;
		[SerializeField]
		protected GameObject m_checkmark;

		//Injected
		[Inject]
		IParentAssessmentNotificationService _notificationService;

		public int notificatonId;
		public Text label;

		public TextMeshProUGUI labelTMP;

		public TMProLinkProcessor linkProcessor;

		private void Awake()
		{
			for (int i = 0; i < m_clickableListeners.Length; i++)
			{
				m_clickableListeners[i].onClick.AddListener(OnPointerClick);
			}

			// The service must be injected before any click, because OnPointerClick uses it
			// directly.
			Context.GetContext<PAContext>().Container.Injector.Inject(this);
		}

		private void OnPointerClick()
		{
			if (!m_didDismiss)
			{
				m_didDismiss = true;
				_notificationService.DismissNotification(notificatonId);
				StartCoroutine(FadeOutAndDestroy());
			}
		}

		private IEnumerator FadeOutAndDestroy()
		{
			float timeToFade = 0.5f;
			float timePassed = 0f;

			// Turning interactable off blocks further input during the fade.
			m_canvasGroup.interactable = false;
			m_checkmark.SetActive(true);

			while (timePassed < timeToFade)
			{
				timePassed += Time.deltaTime;
				// For example, at timePassed 0.25 the alpha is 0.5. Mathf.Lerp clamps, so a frame
				// that overshoots 0.5 seconds gives 0.
				m_canvasGroup.alpha = Mathf.Lerp(1f, 0f, timePassed / timeToFade);
				yield return null;
			}

			Destroy(this.gameObject);
		}

		/// <summary>
		/// This IPointerClickHandler method is empty, so a pointer click on the object itself does
		/// nothing. Only the button listeners dismiss.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
		}
	}
}
