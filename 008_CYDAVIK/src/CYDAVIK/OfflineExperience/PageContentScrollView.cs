/*
 * Extends Unity's scroll rect with one method that subscribes a callback to scroll position
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.OfflineExperience
{
	public class PageContentScrollView : ScrollRect
	{
		public void AddOnValueChangedListener(UnityEngine.Events.UnityAction<Vector2> p_onValueChanged)
		{
			onValueChanged.AddListener(p_onValueChanged);
		}
	}
}
