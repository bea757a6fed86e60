using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CYDAVIK.Core.V1.Settings;

namespace CYDAVIK.BookPlayer.V1.Book
{
/// <summary>
/// Resizes the book according to the screen resolution, so if the canvas is going to get small, the book will do the same.
/// Refreshes depending on the availability of the HUD that changes the "sizeDelta" of the canvas.
/// </summary>
	public class BookResizer : MonoBehaviour 
	{
		public GameObject m_parent;	///< reference to the book's container

		const float WITH_HUD_BOOK_SCALE_REDUCTION = 0.27f;				///< value to be subtracted from the total resizing value so that the book shrinks with the HUD on
		const float WITH_NO_HUD_BOOK_SCALE_REDUCTION = 0.14f;			///< value to be subtracted from the total resizing value so that the book shrinks with the HUD off
		const float WITH_NO_HUD_BOOK_SCALE_REDUCTION_FOR_PHONES = 0.11f;///< value to be subtracted from the total resizing value so that the book shrinks with the HUD off, specifically for phones

		/// <summary>
		/// Resizes the book immediately as if the HUD were visible.
		/// </summary>
		public void Start () 
		{
			// A zero duration makes the offset and scale tweens land at their end values almost at
			// once, so the book starts at its HUD size.
			this.UpdatePageFlipSize(true, 0f, 0f);
			this.UpdatePageFlipSize(true, 0f, 0f);
		}

		/// <summary>
		/// Changes the size of the canvas and resizes the book.
		/// </summary>
		/// <param name="p_isVisible">Is the HUD visible?.</param>
		public void UpdatePageFlipSize (bool p_isVisible)
		{
			this.UpdatePageFlipSize(p_isVisible, 1.0f, 0.5f);
		}

		/// <summary>
		/// Changes the size of the canvas and resizes the book.
		/// </summary>
		/// <param name="p_isVisible">Is the HUD visible?.</param>
		/// <param name="p_timeToScale">Time that takes to scale.</param>
        /// <param name="p_delayTime">Time of delay.</param>
		public void UpdatePageFlipSize (bool p_isVisible, float p_timeToScale, float p_delayTime)
		{
			// Stops every running DOTween tween in the scene, not just this book's, so an earlier
			// scale or offset tween cannot keep fighting the new target.
			DOTween.KillAll (false);

			RectTransform _thisRect = this.GetComponent<RectTransform> ();

			RectTransform _canvasRect = GameObject.Find ("Canvas").GetComponent<RectTransform> ();
			// 760x520 is treated as the size at which the scale is 1. For example, a 1520x1040
			// canvas gives 2 on both axes, and 1.73 once the HUD reduction is taken off.
			float _scalex = _canvasRect.sizeDelta.x / 760;
			float _scaley = _canvasRect.sizeDelta.y / 520;

			if (p_isVisible) {
				RectTransform _containerRect = m_parent.GetComponent<RectTransform> ();
				// With the HUD on, the container moves to a bottom offset of 80 and a top offset
				// of 0 in a quarter of the scale time, so room is made before the book finishes
				// shrinking.
				DOTween.To (() => _containerRect.offsetMin, x => _containerRect.offsetMin = x, new Vector2 (_containerRect.offsetMin.x, 80), p_timeToScale/4).SetEase (Ease.OutCirc);
				DOTween.To (() => _containerRect.offsetMax, x => _containerRect.offsetMax = x, new Vector2 (_containerRect.offsetMax.x, 0), p_timeToScale/4).SetEase (Ease.OutCirc);
				_scalex -= WITH_HUD_BOOK_SCALE_REDUCTION;
				_scaley -= WITH_HUD_BOOK_SCALE_REDUCTION;
			} else {
				RectTransform _containerRect = m_parent.GetComponent<RectTransform>();
				// With the HUD off, the offsets change to 60 and -70 over the full scale time.
				DOTween.To (() => _containerRect.offsetMin, x => _containerRect.offsetMin = x, new Vector2 (_containerRect.offsetMin.x, 60), p_timeToScale);
				DOTween.To (() => _containerRect.offsetMax, x => _containerRect.offsetMax = x, new Vector2 (_containerRect.offsetMax.x, -70), p_timeToScale);

				// Phones get a smaller reduction, so the book stays larger on the smaller screen.
				if (QualityManager.GetDeviceType() == HandheldType.PHONE) {
					_scalex -= WITH_NO_HUD_BOOK_SCALE_REDUCTION_FOR_PHONES;
					_scaley -= WITH_NO_HUD_BOOK_SCALE_REDUCTION_FOR_PHONES;
				}else{
					_scalex -= WITH_NO_HUD_BOOK_SCALE_REDUCTION;
					_scaley -= WITH_NO_HUD_BOOK_SCALE_REDUCTION;
				}
			}
			// Taking the smaller axis keeps the book's aspect ratio and keeps it inside the
			// tighter dimension.
			float _scale = Mathf.Min (_scalex, _scaley);
			// Z stays at 1 so only the on-screen size changes.
			_thisRect.DOScale(new Vector3 (_scale, _scale, 1), p_timeToScale);
	
		}


	}
}
