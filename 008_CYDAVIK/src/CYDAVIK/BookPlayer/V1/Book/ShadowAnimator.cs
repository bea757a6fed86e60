/*
 * Sizes the book's page-flip shadows from progress values passed in by the caller. Two bottom
 * shadow images stretch horizontally while a page turns; the left one gets a negative x scale so
 * it draws mirrored. Strips around each page thicken toward the middle of a turn and vanish at
 * both ends. GoToFinalPosition sets the bottom shadows to a resting state once a flip is done.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.BookPlayer.V1.Book
{
	public class ShadowAnimator : MonoBehaviour
	{
		public Image m_bottomShadowLeft;
		public Image m_bottomShadowRight;

		public RectTransform m_leftShadowSide;
		public RectTransform m_leftShadowDown;
		public RectTransform m_leftShadowCorner;
		public RectTransform m_rightShadowSide;
		public RectTransform m_rightShadowDown;
		public RectTransform m_rightShadowCorner;
		public GameObject m_innerShadow;

		public GameObject m_leftCoverShadow;
		public GameObject m_rightCoverShadow;

		/// <summary>
		/// Forward flip: flip 1 drives the left shadow from newPageScaleAux, negated to keep it
		/// mirrored. Every other flip drives the right shadow from scaleAux. Only the x scale
		/// changes and y is kept.
		/// </summary>
		public void UpdateBottomShadowFowardProgress (int p_currentFlip, float scaleAux, float newPageScaleAux)
		{
			if (p_currentFlip == 1) {
				m_bottomShadowLeft.rectTransform.localScale = new Vector2 (-newPageScaleAux, m_bottomShadowLeft.rectTransform.localScale.y);
			} else {
				m_bottomShadowRight.rectTransform.localScale = new Vector2 (scaleAux, 
					m_bottomShadowRight.rectTransform.localScale.y);
			}
		}

		/// <summary>
		/// Backward counterpart: flip 0 drives the left shadow from the negated scaleAux, and any
		/// other flip drives the right shadow from newPageScaleAux.
		/// </summary>
		public void UpdateBottomShadowBackwardProgress (int m_currentFlip, float scaleAux, float newPageScaleAux)
		{

			if (m_currentFlip == 0) {
				m_bottomShadowLeft.rectTransform.localScale = new Vector2 (-scaleAux, m_bottomShadowLeft.rectTransform.localScale.y);
			} else {
				m_bottomShadowRight.rectTransform.localScale = new Vector2 (newPageScaleAux, m_bottomShadowRight.rectTransform.localScale.y);

			}
		}


		/// <summary>
		/// Triangle curve on progress. 0 and 1 give 0, 0.5 gives 10, and 0.25 gives (0.5 - 0.25) *
		/// 2 * 10 = 5. Progress outside 0..1 goes negative, for example 1.2 gives -4.
		/// </summary>
		private float GetOuterShadowSize (float p_progress)
		{
			float size = (0.5f - Mathf.Abs (p_progress - 0.5f)) * 2;
			float calc = size * 10;
			return calc;
		}

		/// <summary>
		/// Only strip thickness follows progress. The long sides stay at the fixed 380 and 520.
		/// Side strip and corner move right by half of 380, and down strip and corner move down by
		/// half of 520.
		/// </summary>
		public void UpdateLeftPageOuterShadow (float p_progress)
		{

			float newSize = GetOuterShadowSize (p_progress);

			float h_shadowFixed = 380; // 190 * 2
			float v_shadowFixed = 520; // 260 * 2

			m_leftShadowSide.anchoredPosition = new Vector2 (h_shadowFixed / 2, 0);
			m_leftShadowSide.sizeDelta = new Vector2 (v_shadowFixed, newSize);

			m_leftShadowDown.anchoredPosition = new Vector2 (0, -v_shadowFixed / 2);
			m_leftShadowDown.sizeDelta = new Vector2 (h_shadowFixed, newSize);

			m_leftShadowCorner.anchoredPosition = new Vector2 (h_shadowFixed / 2, -v_shadowFixed / 2);

			m_leftShadowCorner.sizeDelta = new Vector2 (newSize, newSize);
		}

		/// <summary>
		/// Mirror of the left version: same sizes, with the x offsets negated so the strips sit on
		/// the opposite side.
		/// </summary>
		public void UpdateRightPageOuterShadow (float p_progress)
		{
			float newSize = GetOuterShadowSize (p_progress);

			float h_shadowFixed = 380; // 190 * 2
			float v_shadowFixed = 520; // 260 * 2

			m_rightShadowSide.anchoredPosition = new Vector2 (-h_shadowFixed / 2, 0);
			m_rightShadowSide.sizeDelta = new Vector2 (v_shadowFixed, newSize);

			m_rightShadowDown.anchoredPosition = new Vector2 (0, -v_shadowFixed / 2);
			m_rightShadowDown.sizeDelta = new Vector2 (h_shadowFixed, newSize);

			m_rightShadowCorner.anchoredPosition = new Vector2 (-h_shadowFixed / 2, -v_shadowFixed / 2);
			m_rightShadowCorner.sizeDelta = new Vector2 (newSize, newSize);
		}

		/// <summary>
		/// Rest state: at flip 0 only the right shadow shows, and at p_totalFlips only the left
		/// shows (scale -1, mirrored). Both show for any flip in between.
		/// </summary>
		public void GoToFinalPosition (int p_currentFlip, int p_totalFlips)
		{
			if (p_currentFlip == 0) {
				m_bottomShadowLeft.rectTransform.localScale = new Vector2 (0, m_bottomShadowLeft.rectTransform.localScale.y);
				m_bottomShadowRight.rectTransform.localScale = new Vector2 (1, m_bottomShadowRight.rectTransform.localScale.y);

			} else if (p_currentFlip == p_totalFlips) {
				m_bottomShadowLeft.rectTransform.localScale = new Vector2(-1, m_bottomShadowLeft.rectTransform.localScale.y);
				m_bottomShadowRight.rectTransform.localScale = new Vector2(0, m_bottomShadowRight.rectTransform.localScale.y);
			} else {

				m_bottomShadowLeft.rectTransform.localScale = new Vector2 (-1, m_bottomShadowLeft.rectTransform.localScale.y);
				m_bottomShadowRight.rectTransform.localScale = new Vector2 (1, m_bottomShadowRight.rectTransform.localScale.y);
			}
		}
	}
}
