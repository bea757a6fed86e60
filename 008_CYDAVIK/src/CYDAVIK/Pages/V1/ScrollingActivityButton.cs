/*
 * An activity button in a scrolling list whose icon is downloaded only once it first becomes
 * visible after Init. SetVisible acts only on an actual change of m_objectRoot's active state, so
 * repeated calls do not start another download.
 */
using UnityEngine;

namespace CYDAVIK.Pages.V1
{
	public class ScrollingActivityButton<T> : ActivityButtonWithImage<T>
	{
		[SerializeField] protected GameObject m_objectRoot;

		public virtual void SetVisible(bool visible = true, bool ignoreFirst = false)
		{
			if (m_objectRoot != null && visible != m_objectRoot.activeSelf)
			{
				m_objectRoot.SetActive(visible);

				if (visible)
				{
					OnSetVisible();
				}
			}
		}

		protected virtual void OnSetVisible()
		{
			if (m_iconLoaded == false && m_downloadingIcon == false && m_initialized)
			{
				DownloadIconViaHTTP(m_info.m_fullIconUrl);
			}
		}

		public bool IsVisible()
		{
			return m_objectRoot.activeSelf;
		}
	}
}
