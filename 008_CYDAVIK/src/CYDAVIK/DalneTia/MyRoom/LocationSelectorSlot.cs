/*
 * Wraps one carousel slot. It finds and sets up the Location child, adds an aspect-ratio scaler on
 * unknown or 3x2 screens, and forwards the slot's swipe gestures to the LocationSelector
 * singleton. During scrolling the selector moves Location objects between slots through
 * LocationOverride.
 */
using CYDAVIK.DalneTia.MyRoom.Input;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class LocationSelectorSlot : GestureBroadcaster
	{
		private const string OBJ_LOCATION = "Location";

		public Location location;

		public void CleanUp()
		{
			// Cleans up the Location, drops it and stops forwarding swipes.
			if (location != null)
			{
				location.CleanUp();
			}

			location = null;

			OnSwipeWithData -= SwipeWithData;
		}

		public void LocationLoad(long locationId)
		{
			location.Load(locationId);
		}

		public void LocationUnload()
		{
			if (location != null)
			{
				location.Unload();
			}
		}

		public void ActiveSet(bool active)
		{
			location.ActiveSet(active);
		}

		public void Setup()
		{
			SetupAspectRatioScaler();
			SetupLocation();
			SetupSwipe();
		}

		private void SetupAspectRatioScaler()
		{
			if (MyRoomManager.Instance.IsUnknownOr3x2())
			{
				gameObject.AddComponent<MyRoomLocationScaler>();
			}
		}

		private void SetupSwipe()
		{
			OnSwipeWithData += SwipeWithData;
		}

		private void SetupLocation()
		{
			location = transform.FindObjectAddComponent<Location>(OBJ_LOCATION);
			location.Setup();
		}

		public void LocationEnable(bool enabled)
		{
			location.LayersEnable(enabled);
		}

		public void LocationOverride(Location location)
		{
			// Reparents the incoming Location under this slot with worldPositionStays false, so it
			// keeps its local offsets and takes the slot's place on screen.
			this.location = null;
			this.location = location;
			this.location.gameObject.transform.SetParent(gameObject.transform, false);
		}

		public void SwipeWithData(SwipeDirection swipeDirection, Vector2 data)
		{
			LocationSelector.Instance.SwipeWithData(swipeDirection, data);
		}
	}
}
