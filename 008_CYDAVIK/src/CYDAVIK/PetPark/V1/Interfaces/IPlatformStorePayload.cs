namespace CYDAVIK.PetPark.V1.Interfaces
{
	/// <summary>
	/// The store section of the pet park config; the pet park reads none of its fields.
	/// </summary>
	public interface IPlatformStorePayload
	{
	}
}
