using System.Collections.Generic;

namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// One page of the book payload; field names match the JSON keys.
	/// </summary>
	public class Page
	{
		public string image_path;
		public string image_text_path;
		public List<HighlightData> highlight = new List<HighlightData>();
		public float? break_position;
		public List<BookPayloadAnimation> animations = new List<BookPayloadAnimation>();
	}
}
