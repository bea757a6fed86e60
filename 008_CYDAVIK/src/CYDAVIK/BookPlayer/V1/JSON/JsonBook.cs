/*
 * Top-level book data: names and colors, highlight settings, brightness, back cover, sound and the
 * page array.
 */
using Newtonsoft.Json;
using CYDAVIK.BookPlayer.V1.Book;

namespace CYDAVIK.BookPlayer.V1.JSON
{
	public class JsonBook
	{
		public JsonBook ()
		{
		}

		public string Book {
			get;
			set;
		}
		public string Name {
			get;
			set;
		}
		public string Pagecolor {
			get;
			set;
		}
		public string Color {
			get;
			set;
		}
		public string Locked {
			get;
			set;
		}
		public string Highlight {
			get;
			set;
		}
		public string BookPlate {
			get;
			set;
		}
		public float Brightness {
			get;
			set;
		}
		public int ObjectVersion {
			get;
			set;
		}

		public string HilightStyle {
			get;
			set;
		}

		public bool BackCoverEnabled {
			get;
			set;
		}

		public JsonBackCoverImg BackCoverImg { get; set; }

		public JsonSnd Snd {
			get;
			set;
		}


		public JsonPage[] Pages {
			get;
			set;
		}

		/// <summary>
		/// Returns null rather than throwing for a number outside 0 to Pages.Length - 1, so 0 is
		/// the first page. Pages must be set beforehand.
		/// </summary>
		public JsonPage GetPageByPageNumber(int p_pageNumber)
		{
			if (p_pageNumber < 0 || p_pageNumber >= Pages.Length)
			{
				return null;
			}
			return Pages[p_pageNumber];
		}
	}
}
