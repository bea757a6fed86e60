/*
 * Holds the LocationName for one carousel slot. Setup creates it from the Location_Name child, and
 * NameOverride swaps it between slots by reparenting the incoming label under this slot while
 * keeping its local offsets.
 */
using CYDAVIK.DalneTia.MyRoom.Input;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class LocationSelectorSlotName : GestureBroadcaster
	{
		private const string OBJ_NAME = "Location_Name";

		public LocationName locationName;

		public void NameLoad(long location_id)
		{
			locationName.Load(location_id);
		}

		public void NameUnload()
		{
			if (locationName != null)
			{
				locationName.Unload();
			}
		}

		public void Setup()
		{
			locationName = transform.FindObjectAddComponent<LocationName>(OBJ_NAME);
			locationName.Setup();
		}

		public void NameOverride(LocationName name)
		{
			locationName = null;
			locationName = name;
			locationName.gameObject.transform.SetParent(gameObject.transform, false);
		}
	}
}
