namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// Text block of the back cover.
	/// </summary>
	public class JsonTextInfo
	{
		public JsonTextInfo ()
		{
		}
	}
}
