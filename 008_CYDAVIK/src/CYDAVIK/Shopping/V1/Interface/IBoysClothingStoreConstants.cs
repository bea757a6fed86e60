namespace CYDAVIK.Shopping.V1.Interface
{
	using Store;
	
	/// <summary>
	/// interface for Constants for the boy store
	/// </summary>
	public interface IBoysClothingStoreConstants : IClothingStoreConstants
	{

	}
}
