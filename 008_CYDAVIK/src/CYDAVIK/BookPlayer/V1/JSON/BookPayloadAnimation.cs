namespace CYDAVIK.BookPlayer.V1.JSON
{
	/// <summary>
	/// One page animation of the payload, read as a JsonAnimation.
	/// </summary>
	public class BookPayloadAnimation : JsonAnimation
	{
	}
}
