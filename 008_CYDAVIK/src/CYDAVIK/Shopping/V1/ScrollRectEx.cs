/*
 * Extends ScrollRect to fade its scrollbar images out when scrolling comes to a stop and back in
 * when it moves again. The check runs at the end of every drag and on each value change; the
 * value-change listener is added in Start only when a handle image is assigned. isShowing makes
 * each fade start once per transition.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace CYDAVIK.Shopping.V1
{
	public class ScrollRectEx : ScrollRect
    {
		const float STOP_THRESHOLD = 2f;
		const float FADE_SPEED = 0.2f;						

		public event Action<PointerEventData> OnHold;
		public event Action<PointerEventData> OnClick;
		public Image scrollbarTrackImageVert;
		public Image scrollbarHandleImageVert;
		public Image scrollbarTrackImageHoriz;
		public Image scrollbarHandleImageHoriz;

		private bool isShowing = true;

		[Tooltip("Automatically fade out the scrollbar when no scrolling movement is happening")]
		public bool HideScrollbarWhenStationary = true;

		protected override void Start()
		{
			base.Start();
			Setup();
		}

		protected override void OnDestroy()
		{
			onValueChanged.RemoveListener(OnScrollValueChange);
			base.OnDestroy();
		}

		private void Setup()
		{
			if (scrollbarHandleImageVert != null || scrollbarHandleImageHoriz != null)
			{
				onValueChanged.AddListener(OnScrollValueChange);
			}
		}

		private void OnScrollValueChange(Vector2 newPosition)
		{
			SetBarVisibleByVelocity();
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);
			SetBarVisibleByVelocity();
		}

		private void SetBarVisibleByVelocity()
		{
			// fade out if not moving
			if (HideScrollbarWhenStationary)
			{
				// Compares squared speed, so the bars fade at a speed of about 1.41 units per
				// second or less.
				if (velocity.sqrMagnitude <= STOP_THRESHOLD)
				{
					if (isShowing)
					{
						FadeVerticalAlpha(0f);
						FadeHorizontalAlpha(0f);
						isShowing = false;
					}
				}
				else if (!isShowing)
				{
					FadeVerticalAlpha(1f);
					FadeHorizontalAlpha(1f);
					isShowing = true;
				}
			}
		}

		private void FadeVerticalAlpha(float value)
		{
			if (verticalScrollbar)
			{
				if (scrollbarTrackImageVert != null)
				{
					// Fades over 0.2 seconds, ignoring time scale. The track image is optional,
					// but the handle image is used whenever the scrollbar is set.
					scrollbarTrackImageVert.CrossFadeAlpha(value, FADE_SPEED, true);
				}
				scrollbarHandleImageVert.CrossFadeAlpha(value, FADE_SPEED, true);
			}
		}

		private void FadeHorizontalAlpha(float value)
		{
			if (horizontalScrollbar)
			{
				if (scrollbarTrackImageHoriz != null)
				{
					scrollbarTrackImageHoriz.CrossFadeAlpha(value, FADE_SPEED, true);
				}
				scrollbarHandleImageHoriz.CrossFadeAlpha(value, FADE_SPEED, true);
			}
		}
	}
}
