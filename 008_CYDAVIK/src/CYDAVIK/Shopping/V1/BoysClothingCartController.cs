using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
	/// <summary>
	/// Handles the data functions for the virtual cart
	/// </summary>
	public class BoysClothingCartController : ClothingCartController<IClothingCartView>
	{
		/// <summary>
		/// Uses the shared clothing cart logic, typed to IClothingCartView.
		/// </summary>
		public BoysClothingCartController() : base()
		{
		}

		~BoysClothingCartController()
		{

		}
	}
}
