/*
 * Turns the canvas's pointer raycasting off while any tracked UI controller reports itself busy,
 * and back on once none do. Track and Untrack add or drop a controller's busy-state subscription,
 * each busy-state event recomputes the overall state, and destroying the view unhooks every
 * tracked controller and empties the set.
 */
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces;

namespace CYDAVIK.PetPark.V1
{
	public class PetParkUICanvasController : ViewController<IPetParkUICanvasView>, IPetParkUICanvasController
	{
		/// <summary>
		/// The set keeps Track idempotent, so a controller that is already tracked is not
		/// subscribed twice.
		/// </summary>
		protected HashSet<IPetParkUIController> _trackedControllers;

		public PetParkUICanvasController()
		{
			_trackedControllers = new HashSet<IPetParkUIController>();
		}

        public void Track(IPetParkUIController uiController)
        {
            if (_trackedControllers.Add(uiController))
            {
                uiController.BusyStateChanged += OnTrackedControllerStateChange;
            }
        }

        public void Untrack(IPetParkUIController uiController)
        {
            if (_trackedControllers.Remove(uiController))
            {
                uiController.BusyStateChanged -= OnTrackedControllerStateChange;
            }
        }

		protected void OnTrackedControllerStateChange(bool isBusy)
		{
			bool pointerEventsEnabled = true;
			// If the sub-controller is now busy, it's reason enough to disable pointer events
			if (isBusy)
			{
				pointerEventsEnabled = false;
			}
			else
			{
				// A not-busy event only re-enables input when no other tracked controller is still
				// busy. If one goes idle while another stays busy, raycasting stays off.
				foreach (var controller in _trackedControllers)
				{
					if (controller.IsBusy)
					{
						pointerEventsEnabled = false;
						break;
					}
				}
			}
			SetPointerEventsActive(pointerEventsEnabled);
		}

		// Disables/Enables pointer event raycasting.  Stops asset button dragging and opening
		private void SetPointerEventsActive(bool active)
		{
            View.Raycaster.enabled = active;
		}

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();

            Cleanup();
        }

		/// <summary>
		/// Unsubscribing here stops tracked controllers from invoking the handler, which reaches
		/// into View, after the view is gone.
		/// </summary>
		protected void Cleanup()
		{
			foreach (var controller in _trackedControllers)
				controller.BusyStateChanged -= OnTrackedControllerStateChange;
			_trackedControllers.Clear();
		}
	}
}
