/*
 * Shapes of the JSON sent to start a book activity, nested as the payload is: engine info holds
 * the activity's id and type and the book's content, whose pages come as a list.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// Start-activity payload of a book; field names match the JSON keys.
	/// </summary>
	public class BookPayload : Payload
	{
		public long game_result_id;
		public EngineInfo engine_info;

		public class EngineInfo
		{
			public ActivityInfo activity_info;
			public ContentInfo content_info;
		}

		public class ActivityInfo
		{
			public int id;
			public string type;
		}

		public class ContentInfo
		{
			public bool has_glossary_info;
			public string name;
			public string book_color;
			public string highlight_color;
			public string book_plate;
			public float highlight_brightness;
			public SoundPath sound_path;
			public SoundPath sound_slow_path;
			/// <summary>
			/// Starts as an empty list, while the other reference fields start as null.
			/// </summary>
			public List<Page> pages = new List<Page>();
		}

		/// <summary>
		/// Wraps one mp3 path; used for both the normal and the slow narration.
		/// </summary>
		public class SoundPath
		{
			public string mp3;
		}
	}
}
