/*
 * Back cover data: image URLs, nested highlight arrays, text info, image and animation lists, and
 * a nullable BreakPos.
 */
using Newtonsoft.Json;
using CYDAVIK.BookPlayer.V1.Book;

namespace CYDAVIK.BookPlayer.V1.JSON
{
	public class JsonBackCoverImg
	{
		public JsonBackCoverImg ()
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

		public JsonHilight[][] Hilight { get; set; }

		public JsonTextInfo[] TextInfo { get; set; }

		public string[] Images { get; set; }

		public string[] Animations { get; set; }

		public float? BreakPos {
			get;
			set;
		}
	}
}
