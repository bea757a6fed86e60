/*
 * Cart view that adds nothing to ClothingCartView.
 */
namespace CYDAVIK.Shopping.V1 {
	public class GirlsClothingCartView : ClothingCartView {
        public GirlsClothingCartView () { }
	}
}
