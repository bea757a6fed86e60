/*
 * Turns drag activity into throttled OnScrollCallback events. Each drag event adds one pending
 * call and ending a drag adds ten, and Update fires at most one call every 0.33 s.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Pages.V1
{
	public class ScrollCallbacks : MonoBehaviour, IDragHandler, IEndDragHandler
	{
		public delegate void ScrollHandler();
		public event ScrollHandler OnScrollCallback;

		private const float UPDATE_FREQUENCY = 0.33f;

		private float m_nextUpdate;
		private int m_remainingCalls;
		
		void Update()
		{
			if (m_remainingCalls > 0 && Time.time > m_nextUpdate)
			{
				// The backlog is capped at ten: 25 drags plus a release give 35, cut to 10, so
				// about three seconds of calls follow.
				if (m_remainingCalls > 10)
				{
					m_remainingCalls = 10;
				}

				if (OnScrollCallback != null)
				{
					OnScrollCallback();
				}

				m_remainingCalls--;
				m_nextUpdate = Time.time + UPDATE_FREQUENCY;
			}
		}

		public void OnDrag(PointerEventData data)
		{
			m_remainingCalls++;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			m_remainingCalls = m_remainingCalls + 10;
		}
	}
}
