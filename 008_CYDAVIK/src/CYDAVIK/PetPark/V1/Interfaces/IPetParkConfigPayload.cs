namespace CYDAVIK.PetPark.V1.Interfaces
{
	/// <summary>
	/// The pet park config reply.
	/// </summary>
	public interface IPetParkConfigPayload
	{
	}
}
