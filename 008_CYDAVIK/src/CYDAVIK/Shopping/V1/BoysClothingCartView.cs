using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1
{
	/// <summary>
	/// View handling the display the virtual cart
	/// </summary>
	public class BoysClothingCartView : ClothingCartView
	{
		/// <summary>
		/// Uses the shared clothing cart display without changes.
		/// </summary>
		public BoysClothingCartView() : base()
		{

		}
	}
}
