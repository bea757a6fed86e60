namespace CYDAVIK.Shopping.V1
{
	using IOC.V1;
	using CYDAVIK.Shopping.V1.Interface;

	/// <summary>
	/// Handles the data functions for the store items
	/// </summary>
	public class BoysClothingItemsController : ClothingItemsController<IGenericItemsView>
	{
		/// <summary>
		/// Uses the shared clothing items logic with no changes.
		/// </summary>
		public BoysClothingItemsController() : base()
		{
		}
	}
}
