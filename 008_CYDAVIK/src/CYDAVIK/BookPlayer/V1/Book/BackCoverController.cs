using CYDAVIK.BookPlayer.V1.JSON;
using UnityEngine;

namespace CYDAVIK.BookPlayer.V1.Book
{
	/// <summary>
	/// The back cover. It lies open under the book until the last flip, when it turns over the spine
	/// and closes the book; its inner page, m_Contents, shows while it is open.
	/// </summary>
	public class BackCoverController : MonoBehaviour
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
		/// The cover starts open under the book; its inner page is shown by the page-flip animator.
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
		/// Turning back from the last flip opens the cover again with the page.
		/// </summary>
		public void OnPageFlipBackwardUpdate (float p_progress, int p_currentFlip)
		{
			if (m_bookData != null && p_currentFlip == m_bookData.Pages.Length / 2 - 1)
			{
				SetTurn (1f - p_progress, 0f);
			}
		}

		/// <summary>
		/// Closed only at the last flip, when the whole book has been read.
		/// </summary>
		public void UpdatePageState (int p_currentFlip)
		{
			SetTurn (m_bookData != null && p_currentFlip >= m_bookData.Pages.Length / 2 ? 1f : 0f, 0f);
		}

		/// <summary>
		/// 0 is open (scale x 1), 1 is closed over the book (scale x -1); the inner page shows
		/// below 0.5.
		/// </summary>
		private void SetTurn (float p_turn, float p_elevation)
		{
			transform.localScale = new Vector3 (1f - 2f * p_turn, 1f, 1f);
			m_Contents.SetActive (p_turn < 0.5f);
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
