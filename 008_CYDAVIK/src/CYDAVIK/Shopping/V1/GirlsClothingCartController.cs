/*
 * Cart controller bound to IClothingCartView, with all behavior inherited from
 * ClothingCartController.
 */
namespace CYDAVIK.Shopping.V1 {
	using CYDAVIK.IOC.V1.UI;
	using CYDAVIK.Shopping.V1.Interface;

	public class GirlsClothingCartController : ClothingCartController<IClothingCartView> {
		public GirlsClothingCartController () { }

		~GirlsClothingCartController () { }
	}
}
