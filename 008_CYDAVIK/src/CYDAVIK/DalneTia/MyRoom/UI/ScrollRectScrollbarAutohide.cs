/*
 * A ScrollRect that fades its scrollbar out when scrolling slows and back in when it speeds up,
 * and that turns pointer input into hold, click and drag-out events for the item under the
 * pointer. Pointer down records the position and the item and starts a MEC hold timer. Vertical
 * movement past DRAG_THRESHOLD, or pointer up, kills that timer. Pointer up reports a click if the
 * release comes before HOLD_THRESHOLD without dragging. Mostly horizontal drags stop the scrolling
 * and raise OnDragOut instead of moving the content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;
using UnityEngine.EventSystems;

namespace CYDAVIK.DalneTia.MyRoom.UI
{
	/// <summary>
	/// Custom ScrollRect which handles showing / hiding the scroll bar.
	/// </summary>
	public class ScrollRectScrollbarAutohide : ScrollRect, IPointerDownHandler, IPointerUpHandler
	{
		/// <summary>
		/// Raised with the pointer event and the item hit at pointer down, which may be null.
		/// </summary>
		public event Action<PointerEventData, GameObject>
			OnHold,
			OnClick;

		/// <summary>
		/// Starts with an empty handler so it can be raised without a null check.
		/// </summary>
		public event Action<PointerEventData, GameObject> OnDragOut = (arg1, arg2) => { };

		private const float DRAG_THRESHOLD = 10.0f;
		private const float CLICK_THRESHOLD = 0.0f;
		private const float HOLD_THRESHOLD = 0.5f;
		/// <summary>
		/// Compared with the squared velocity, so speeds up to about 1.1 units per second count as
		/// stopped.
		/// </summary>
		private const float STOP_THRESHOLD = 1.2f;
		private const float FADE_SPEED = .2f;

		/// <summary>
		/// Tracks the current fade target so a fade starts only when the state changes.
		/// </summary>
		private bool isShowing = true;

		private Image scrollbarTrackImage;
		private Image scrollbarHandleImage;
		private Vector2 startingPosition;
		private CoroutineHandle holdRoutine;
		private GameObject currentItemUnderPointer;
		private float holdStartTime;

		protected override void Start()
		{
			Setup();
			base.Start();
		}

		private void Setup()
		{
			if (verticalScrollbar == null && horizontalScrollbar == null)
			{
				// Without either scrollbar there is nothing to fade, so the component removes
				// itself.
				Destroy(this);
			}
			else
			{
				// The vertical scrollbar's images are used when present, otherwise the horizontal one's.
				Scrollbar scrollbar = verticalScrollbar != null ? verticalScrollbar : horizontalScrollbar;
				scrollbarTrackImage = scrollbar.GetComponent<Image>();
				scrollbarHandleImage = scrollbar.handleRect.GetComponent<Image>();

				onValueChanged.AddListener(OnScrollValueChange);
			}
		}

		public void SetPosition ( float verticalPosition )
		{
			Timing.RunCoroutine ( WaitAndSetPosition ( verticalPosition ) );
		}

		private IEnumerator<float> WaitAndSetPosition ( float verticalPos )
		{
			yield return 0.0f; // Wait a frame for items to load in.
			verticalNormalizedPosition = verticalPos;
		}

		private void OnScrollValueChange ( Vector2 newPosition )
		{
			// For example, a velocity of (0.5, 1) has a squared magnitude of 1.25, above the
			// threshold, so the bar shows; (0.5, 0.9) gives 1.06 and hides it.
			if ( velocity.sqrMagnitude <= STOP_THRESHOLD )
			{
				if ( isShowing )
				{
					// The true argument makes the fade ignore Time.timeScale.
					scrollbarTrackImage.CrossFadeAlpha ( 0.0f, FADE_SPEED, true );
					scrollbarHandleImage.CrossFadeAlpha ( 0.0f, FADE_SPEED, true );
					isShowing = false;
				}
			}
			else if ( isShowing == false )
			{
					scrollbarTrackImage.CrossFadeAlpha ( 1.0f, FADE_SPEED, true );
					scrollbarHandleImage.CrossFadeAlpha ( 1.0f, FADE_SPEED, true );
					isShowing = true;
			}
		}

		protected override void OnDestroy()
		{
			onValueChanged.RemoveListener ( OnScrollValueChange );
			base.OnDestroy();
		}

		#region Holding Functionality

		public void OnPointerDown ( PointerEventData eventData )
		{
			startingPosition = eventData.position;
			currentItemUnderPointer = eventData.pointerPressRaycast.gameObject;
			holdRoutine = Timing.RunCoroutine ( WaitForHold ( eventData ) );
		}

		public void OnPointerUp ( PointerEventData eventData )
		{
			// ClickCheck runs before the item is cleared because it passes that item to OnClick.
			ClickCheck ( eventData );
			KillHoldRoutine();
			currentItemUnderPointer = null;
			base.OnEndDrag ( eventData );

			// Re-evaluates the fade with the velocity at the moment of release.
			OnScrollValueChange ( normalizedPosition );
		}

		#endregion

		#region Drag Handling

		public override void OnBeginDrag ( PointerEventData eventData )
		{
			base.OnBeginDrag ( eventData );
		}

		public override void OnDrag ( PointerEventData eventData )
		{
			if ( IsDragging ( eventData ) )
			{
				KillHoldRoutine();
			}

			var deltaX = Mathf.Abs ( eventData.delta.x );
			var deltaY = Mathf.Abs ( eventData.delta.y );
			// A mostly horizontal move such as a delta of (8, 3) stops the scroll and skips
			// base.OnDrag, so the content stays put; (4, 1) is under 5 and scrolls normally.
			if ( deltaX > 5.0f && deltaX > deltaY )
			{
				StopMovement();

				OnDragOut ( eventData, currentItemUnderPointer );
				return;
			}

			base.OnDrag ( eventData );
		}

		public override void OnEndDrag ( PointerEventData eventData )
		{
			currentItemUnderPointer = null;
			base.OnEndDrag ( eventData );

			OnScrollValueChange ( normalizedPosition );
		}

		#endregion

		#region Misc

		private IEnumerator<float> WaitForHold ( PointerEventData eventData )
		{
			holdStartTime = Time.time;

			// Polls once per frame until HOLD_THRESHOLD seconds have passed.
			while ( ( Time.time - holdStartTime ) < HOLD_THRESHOLD )
			{
				yield return 0.0f;
			}

			// Reached only if a drag or pointer up did not kill the routine first.
			if ( OnHold != null )
			{
				OnHold ( eventData, currentItemUnderPointer );
			}

			holdRoutine = null;
		}

		private void KillHoldRoutine()
		{
			if ( holdRoutine != null )
			{
				Timing.KillCoroutines ( holdRoutine );
				holdRoutine = null;
			}
		}

		private void ClickCheck ( PointerEventData eventData )
		{
			// For example, a release 0.3 s after the hold started with 4 units of vertical travel
			// counts as a click; a release at 0.6 s does not, and by then OnHold has been raised.
			if ( ( Time.time - holdStartTime > CLICK_THRESHOLD && Time.time - holdStartTime < HOLD_THRESHOLD ) && !( IsDragging ( eventData ) ) && OnClick != null )
			{
				OnClick ( eventData, currentItemUnderPointer );
			}
		}

		/// <summary>
		/// Determines if the pointer has moved vertically beyond the drag threshold.
		/// </summary>
		private bool IsDragging ( PointerEventData eventData )
		{
			bool dragging = false;

			// Only vertical travel from the pointer-down position counts here; horizontal movement
			// is handled in OnDrag.
			if ( Mathf.Abs ( ( startingPosition - eventData.position ).y ) > DRAG_THRESHOLD )
			{
				dragging = true;
			}

			return dragging;
		}

		#endregion
	}
}
