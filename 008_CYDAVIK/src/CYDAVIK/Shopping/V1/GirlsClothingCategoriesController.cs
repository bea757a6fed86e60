/*
 * Categories controller bound to IGirlsClothingCategoriesView. It adds an injected girls-clothing
 * constants field to the behavior inherited from ClothingCategoriesController.
 */
namespace CYDAVIK.Shopping.V1 {
	using CYDAVIK.IOC.V1.UI;
	using CYDAVIK.KrakenIoc.Core.V1;
	using UnityEngine;
	using CYDAVIK.Shopping.V1.Interface;
	using CYDAVIK.Store.Interface;

	public class GirlsClothingCategoriesController : ClothingCategoriesController<IGirlsClothingCategoriesView> {
		[Inject]
		protected IGirlsClothingStoreConstants _constants = null;

		public GirlsClothingCategoriesController () { }

		~GirlsClothingCategoriesController () { }
	}
}
