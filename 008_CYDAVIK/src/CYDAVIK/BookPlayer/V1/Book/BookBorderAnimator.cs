using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Book
{
	/// <summary>
	/// The page-edge borders around the open book. The page-flip animator sizes and moves them as
	/// pages pile up on one side or the other.
	/// </summary>
	public class BookBorderAnimator : MonoBehaviour
	{
		public GameObject m_borderLeft;
		public GameObject m_borderRight;
		public GameObject m_borderBottomLeft;
		public GameObject m_borderBottomRight;
		public GameObject m_borderCornerLeft;
		public GameObject m_borderCornerRight;

		public void SetLeftVisible (bool p_visible) { m_borderLeft.SetActive (p_visible); }
		public void SetRightVisible (bool p_visible) { m_borderRight.SetActive (p_visible); }
		public void SetBottomLeftVisible (bool p_visible) { m_borderBottomLeft.SetActive (p_visible); }
		public void SetBottomRightVisible (bool p_visible) { m_borderBottomRight.SetActive (p_visible); }

		public void SetLeftWidth (float p_width) { SetWidth (m_borderLeft, p_width); }
		public void SetRightWidth (float p_width) { SetWidth (m_borderRight, p_width); }
		public void SetBottomLeftWidth (float p_width) { SetWidth (m_borderBottomLeft, p_width); }
		public void SetBottomRightWidth (float p_width) { SetWidth (m_borderBottomRight, p_width); }

		public void SetLeftHeight (float p_height) { SetHeight (m_borderLeft, p_height); }
		public void SetRightHeight (float p_height) { SetHeight (m_borderRight, p_height); }

		public void SetLeftPosY (float p_y) { SetPosY (m_borderLeft, p_y); }
		public void SetRightPosY (float p_y) { SetPosY (m_borderRight, p_y); }

		/// <summary>
		/// Sets the border's height and lifts the text page above it: by p_offset, or by the height
		/// itself when p_offset is negative.
		/// </summary>
		public void SetBottomLeftHeight (float p_height, GameObject p_textPage, float p_offset)
		{
			SetBottomHeight (m_borderBottomLeft, p_height, p_textPage, p_offset);
		}

		public void SetBottomRightHeight (float p_height, GameObject p_textPage, float p_offset)
		{
			SetBottomHeight (m_borderBottomRight, p_height, p_textPage, p_offset);
		}

		/// <summary>
		/// The border shows p_progress of p_width and keeps its right edge where the full width
		/// would end, so it grows out of the right side.
		/// </summary>
		public void SetBottomLeftWidthFromRight (float p_originX, float p_width, float p_progress)
		{
			float width = p_width * p_progress;
			SetWidth (m_borderBottomLeft, width);
			SetPosX (m_borderBottomLeft, p_originX + (p_width - width));
		}

		/// <summary>
		/// The border shows p_progress of p_width and keeps its left edge where the full width
		/// would start, so it grows out of the left side.
		/// </summary>
		public void SetBottomRightWidthFromLeft (float p_originX, float p_width, float p_progress)
		{
			float width = p_width * p_progress;
			SetWidth (m_borderBottomRight, width);
			SetPosX (m_borderBottomRight, p_originX - (p_width - width));
		}

		private void SetBottomHeight (GameObject p_border, float p_height, GameObject p_textPage, float p_offset)
		{
			SetHeight (p_border, p_height);
			if (p_textPage != null)
			{
				SetPosY (p_textPage, p_offset < 0 ? p_height : p_offset);
			}
		}

		private static void SetWidth (GameObject p_go, float p_width)
		{
			RectTransform rt = p_go.GetComponent<RectTransform> ();
			rt.sizeDelta = new Vector2 (p_width, rt.sizeDelta.y);
		}

		private static void SetHeight (GameObject p_go, float p_height)
		{
			RectTransform rt = p_go.GetComponent<RectTransform> ();
			rt.sizeDelta = new Vector2 (rt.sizeDelta.x, p_height);
		}

		private static void SetPosX (GameObject p_go, float p_x)
		{
			RectTransform rt = p_go.GetComponent<RectTransform> ();
			rt.anchoredPosition = new Vector2 (p_x, rt.anchoredPosition.y);
		}

		private static void SetPosY (GameObject p_go, float p_y)
		{
			RectTransform rt = p_go.GetComponent<RectTransform> ();
			rt.anchoredPosition = new Vector2 (rt.anchoredPosition.x, p_y);
		}
	}
}
