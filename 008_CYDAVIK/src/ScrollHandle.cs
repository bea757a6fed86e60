/*
 * Tracks drags on a scroll area. It fades the registered scrollbar images in while dragging and
 * out afterwards, and exposes the vertical drag direction that MoviesDynamicGridPage reads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollHandle : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	private List<Image> m_imagesList;
	private float m_dir = 0f;
	private float m_speed = 1f;
	private float m_scrollDir;
	private float m_coefficient = 0f;

	public List<Image> scrollbarImages
	{
		get
		{
			if (m_imagesList == null)
				m_imagesList = new List<Image>();
			return m_imagesList;
		}
	}

	public float scrollDir
	{
		get
		{
			return m_scrollDir;
		}
	}

	/// <summary>
	/// Alpha moves toward 1 or 0 at m_speed per second and stops at either end, so a full fade
	/// takes one second.
	/// </summary>
	private void Update()
	{
		if (m_dir == 0 || scrollbarImages.Count == 0)
			return;

		m_coefficient += Time.deltaTime * m_speed * m_dir;
		m_coefficient = Mathf.Clamp01(m_coefficient);

		for (int i = 0; i < scrollbarImages.Count; i++)
		{
			Color c = scrollbarImages[i].color;
			c.a = m_coefficient;
			scrollbarImages[i].color = c;
		}

		if (m_coefficient == 1f || m_coefficient == 0f)
			m_dir = 0;
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Takes the sign of the vertical delta, so -7.3 gives -1; a delta of zero yields NaN,
		// which is mapped to 0.
		float val = 1f * eventData.delta.y / Mathf.Abs(eventData.delta.y);
		if (float.IsNaN(val))
			val = 0f;

		m_scrollDir = val;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		m_dir = 1f;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		m_dir = -1f;
		m_scrollDir = 0f;
	}
}
