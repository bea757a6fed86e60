using CYDAVIK.BookPlayer.V1.JSON;
using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Book
{
	/// <summary>
	/// The front cover. It turns over the spine from the right side (closed, flip 0) to the left
	/// side (open), showing its inner page, m_Contents, once it is past the middle of the turn.
	/// </summary>
	public class FrontCoverController : MonoBehaviour
	{
		public GameObject m_Contents;

		private JsonBook m_bookData;
		private PageFlipAnimator m_pageFlipAnimator;
		private RectTransform m_rectTransform;

		public void Initialize (JsonBook p_bookData, PageFlipAnimator p_pageFlipAnimator)
		{
			m_bookData = p_bookData;
			m_pageFlipAnimator = p_pageFlipAnimator;
			m_rectTransform = GetComponent<RectTransform> ();
			UpdatePageState (0);
		}

		/// <summary>
		/// The cover starts closed, so its inner page and the animations on it are hidden.
		/// </summary>
		public void InitAnimations ()
		{
			m_Contents.SetActive (false);
		}

		public void UpdateOnDragFoward (float p_progress, float p_childrenProgress, float p_bookSkewing, float p_coverElevation)
		{
			SetTurn (p_progress, p_coverElevation);
		}

		public void UpdateOnDragBackward (float p_progress, float p_childrenProgress, float p_bookSkewing, float p_coverElevation)
		{
			SetTurn (1f - p_progress, p_coverElevation);
		}

		/// <summary>
		/// While pages turn, the open cover rises and sinks with the pile of pages on its side.
		/// </summary>
		public void HandleSkewDuringPagesFoward (float p_progress, int p_currentFlip, float p_totalElevation)
		{
			SetElevation (p_totalElevation);
		}

		public void HandleSkewDuringPagesBackward (float p_progress, int p_currentFlip, float p_totalElevation)
		{
			SetElevation (p_totalElevation);
		}

		/// <summary>
		/// Turning back to flip 1 closes the cover with the page; at other flips the cover stays open.
		/// </summary>
		public void OnPageFlipBackwardUpdate (float p_progress, int p_currentFlip)
		{
			if (p_currentFlip == 1)
			{
				SetTurn (1f - p_progress, 0f);
			}
		}

		public void UpdatePageState (int p_currentFlip)
		{
			SetTurn (p_currentFlip >= 1 ? 1f : 0f, 0f);
		}

		/// <summary>
		/// 0 is closed (scale x 1), 1 is open (scale x -1); the inner page shows past 0.5.
		/// </summary>
		private void SetTurn (float p_turn, float p_elevation)
		{
			transform.localScale = new Vector3 (1f - 2f * p_turn, 1f, 1f);
			m_Contents.SetActive (p_turn > 0.5f);
			SetElevation (p_elevation);
		}

		private void SetElevation (float p_elevation)
		{
			if (m_rectTransform != null)
			{
				m_rectTransform.anchoredPosition = new Vector2 (m_rectTransform.anchoredPosition.x,
					PageFlipAnimator.COVER_ORIGINAL_POSITION + PageFlipAnimator.COVER_ELEVATION * p_elevation);
			}
		}
	}
}
