/*
 * Turns one press into at most one swipe. A press records the start position. Each drag compares
 * the current position with that start, and once either axis passes 80 pixels, OnSwipe and
 * OnSwipeWithData fire and tracking stops until the next press.
 */
using System;
using UnityEngine.EventSystems;

namespace CYDAVIK.DalneTia.MyRoom.Input
{
	public class GestureBroadcaster : UnityEngine.MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		private const int GESTURE_THRESHOLD = 80;

		private UnityEngine.Vector2 StartTouchPos;
		private UnityEngine.Vector2 CurrentPos;
		public event Action<SwipeDirection> OnSwipe;
		public event Action<SwipeDirection, UnityEngine.Vector2> OnSwipeWithData;

		private bool IsTracking;

		public void OnPointerDown (PointerEventData eventData)
		{
			StartTouchPos = eventData.position;
			CurrentPos = StartTouchPos;
			IsTracking = true;
		}
	
		public void OnPointerUp (PointerEventData eventData)
		{
			IsTracking = false;
		}

		public void OnDrag (PointerEventData eventData)
		{
			if (!IsTracking) {
				return;
			}

			CurrentPos = eventData.position;

			// diff is start minus current, so moving the finger left gives a positive x. Example:
			// start (200,100) and current (110,100) give diff.x 90, which is above 80, so the
			// result is LEFT. Horizontal checks come first, so on a diagonal the x axis wins.
			var diff = StartTouchPos - CurrentPos;
			SwipeDirection direction = SwipeDirection.NONE;
			if (diff.x > GESTURE_THRESHOLD) {
				direction = SwipeDirection.LEFT;
	
			} else if (diff.x < -GESTURE_THRESHOLD) {
				direction = SwipeDirection.RIGHT;
			} else if (diff.y > GESTURE_THRESHOLD) {
				direction = SwipeDirection.DOWN;
			} else if (diff.y < -GESTURE_THRESHOLD) {
				direction = SwipeDirection.UP;
			} 

			if (!direction.Equals (SwipeDirection.NONE)) {
				IsTracking = false;

				if (OnSwipe != null) {
					OnSwipe (direction);
				}

				if (OnSwipeWithData != null) {
					OnSwipeWithData (direction, diff);
				}

			}


		}

	}
}
