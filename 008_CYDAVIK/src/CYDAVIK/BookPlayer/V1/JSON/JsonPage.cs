namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// One page of the book: its images, word highlights, break position and animations.
	/// </summary>
	public class JsonPage
	{
		public JsonPage ()
		{
		}

		public string ImgUrl {
			get;
			set;
		}

		public string Text_ImgUrl {
			get;
			set;
		}

		/// <summary>
		/// Hilight[0] holds the page's highlights in narration order.
		/// </summary>
		public JsonHilight[][] Hilight { get; set; }

		/// <summary>
		/// Null means there is no break position; callers skip it.
		/// </summary>
		public float? BreakPos {
			get;
			set;
		}

		public JsonAnimation[] Animations { get; set; }
	}
}
