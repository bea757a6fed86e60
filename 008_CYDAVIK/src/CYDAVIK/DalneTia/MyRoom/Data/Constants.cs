/*
 * Display settings for the room. RoomAvatar uses AVATAR_DEFAULT_POSITION when a room has no saved
 * avatar position, and uses AVATAR_SCALE to scale the composite avatar's offset. These are public
 * static fields, not const, so they can be reassigned at runtime.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public static class Constants
	{
		#region Constants - display
		public static int PIXELS_PER_UNIT = 100;

		//==============================================
		// Location
		//==============================================
		public static int LOCATION_HEIGHT = 650;
		public static int LOCATION_WIDTH = 900;

		public static Vector2 IMAGE_PIVOT = new Vector2(0.5f, 0.5f);
		public static Vector2 ITEM_PIVOT = new Vector2(0.0f, 1.0f);
		public static Vector2 ITEM_ANCHOR_MIN = new Vector2(0.0f, 1.0f);
		public static Vector2 ITEM_ANCHOR_MAX = new Vector2(0.0f, 1.0f);

		//==============================================
		// Avatar defaults
		//==============================================
		public static Vector3 AVATAR_DEFAULT_POSITION = new Vector3(667, 319, 0);
		public static float AVATAR_SCALE = 0.5f;

		#endregion
	}
}
