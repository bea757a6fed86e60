using System.Collections.Generic;

namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// One highlighted range of the payload: its word boxes and its place in the narration.
	/// </summary>
	public class HighlightData
	{
		public List<Box> boxes = new List<Box>();
		public float sound_length;
		public float sound_position;

		public class Box
		{
			public int x;
			public int y;
			public int width;
			public int height;
		}
	}
}
