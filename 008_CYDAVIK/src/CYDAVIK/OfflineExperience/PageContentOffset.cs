/*
 * Every frame, moves the left edge of this object's RectTransform to half the serialized left
 * bar's width, keeping its bottom offset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.OfflineExperience
{
	public class PageContentOffset : MonoBehaviour
	{
		[SerializeField]
		private RectTransform m_leftBar;

		private void Start()
		{
		}

		private void Update()
		{
			RectTransform rt = this.GetComponent<RectTransform>();

			rt.offsetMin = new Vector2(m_leftBar.sizeDelta.x / 2, rt.offsetMin.y);
		}
	}
}
