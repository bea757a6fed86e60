using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
	
	/// <summary>
	/// Handles the data functions for the store categories
	/// </summary>
	public class BoysClothingCategoriesController : ClothingCategoriesController<IBoysClothingCategoriesView>
	{
		/// <summary>
		/// Injected by the container as the boys-specific constants singleton.
		/// </summary>
		[Inject]
		protected IBoysClothingStoreConstants _constants;
		
		public BoysClothingCategoriesController() : base()
		{
		}

		~BoysClothingCategoriesController()
		{

		}
	}
}
