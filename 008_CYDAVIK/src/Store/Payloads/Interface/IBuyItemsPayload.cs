namespace Store.Payloads.Interface
{
	/// <summary>
	/// Reply to a purchase; callers only need to know it succeeded.
	/// </summary>
	public interface IBuyItemsPayload
	{
	}
}
