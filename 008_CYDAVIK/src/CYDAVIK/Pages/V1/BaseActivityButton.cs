/*
 * A generic button that carries an ActivityButtonInfo payload and raises activityPressed with it
 * when its Unity Button is clicked. Init finds or adds the Button, hooks OnPress and stores the
 * payload. ClearActivity drops every subscriber and the payload, and OnDestroy unhooks the
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CYDAVIK.Pages.V1
{
	[System.Serializable]
	public class ActivityButtonInfo<T>
	{
		public string m_fullIconUrl;
		public string m_fullSoundUrl;
		public string m_labelText;
		public T m_info;
	}

	public class BaseActivityButton<T> : MonoBehaviour
	{
		public delegate void ActivityPressedDelegate(ActivityButtonInfo<T> payload);
		public event ActivityPressedDelegate activityPressed;

		[SerializeField] protected Button m_button;

		protected ActivityButtonInfo<T> m_info;

		protected virtual void Awake()
		{

		}

		public virtual void Init(ActivityButtonInfo<T> payload)
		{
			ConnectComponents();
			m_info = payload;
		}

		protected virtual void ConnectComponents()
		{
			if (m_button == null)
			{
				m_button = gameObject.GetComponent<Button>();
				
				if (m_button == null)
				{
					m_button = gameObject.AddComponent<Button>();
				}
			}

			// Removing first keeps repeated Init calls from registering OnPress twice, which would
			// raise activityPressed twice per click.
			m_button.onClick.RemoveListener(OnPress);
			m_button.onClick.AddListener(OnPress);
		}

		protected virtual void OnPress()
		{
			if (activityPressed != null)
			{
				activityPressed(m_info);
			}
		}

		public virtual void ClearActivity()
		{
			activityPressed = null;
			m_info = null;
		}

		protected virtual void OnDestroy()
		{
			if (m_button != null)
			{
				m_button.onClick.RemoveListener(OnPress);
			}
		}
	}
}
