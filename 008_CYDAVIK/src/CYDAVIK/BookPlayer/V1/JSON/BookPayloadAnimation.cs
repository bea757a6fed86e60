namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// One page animation of the payload; the same fields as JsonAnimation.
	/// </summary>
	public class BookPayloadAnimation
	{
		public string id;
		public string animation_path;

		public float x;
		public float y;

		public float height;
		public float width;

		public float playpos;
		public float duration;
		public bool playOnHover;
		public bool playOnClick;
	}
}
