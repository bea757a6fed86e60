namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// One highlighted range of narration: its word boxes, where it starts in the audio and how
	/// long it lasts.
	/// </summary>
	public class JsonHilight
	{
		public JsonHilight ()
		{
		}

		public JsonBox[] Boxes { get; set; }

		public float SndLen {
			get;
			set;
		}

		public float SndPos {
			get;
			set;
		}

		/// <summary>
		/// Page index as a string.
		/// </summary>
		public string Page {
			get;
			set;
		}
	}
}
