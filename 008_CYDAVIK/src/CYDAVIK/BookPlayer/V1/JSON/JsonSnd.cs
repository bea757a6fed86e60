namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// Narration files of the book: the normal track and the optional slower one.
	/// </summary>
	public class JsonSnd
	{
		public JsonSnd ()
		{
		}

		public string FileName {
			get;
			set;
		}

		public string SlowFile {
			get;
			set;
		}
	}
}
