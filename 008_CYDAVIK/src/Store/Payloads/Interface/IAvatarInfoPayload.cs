namespace Store.Payloads.Interface
{
	/// <summary>
	/// Avatar reply: the avatar items the user wears, read by the clothing store and landing pages.
	/// </summary>
	public interface IAvatarInfoPayload
	{
		AvatarItemsPayload GetAvatarPayload();
	}
}
