/*
 * Extends the generic store controller so that the clothing categories and cart controllers talk
 * to each other. After base setup, the categories controller's DefaultAvatarItemAdd event is
 * subscribed to the cart's handler, and the categories controller's default-SKU lookup is pointed
 * at the cart's method. Cleanup reverses both before the base cleanup runs. Wiring is skipped when
 * either controller is not a clothing type.
 */
namespace CYDAVIK.Shopping.V1
{
	using CYDAVIK.Core.Synapse.V1;
	using CYDAVIK.Analytics.V1;
	using CYDAVIK.IOC.V1.UI;
	using CYDAVIK.Shopping.V1.Interface;
	using CYDAVIK.Store.Interface;
	using UnityEngine;
	using UnityEngine.UI;
	using KrakenIoc.Core.V1;

	public class ClothingStoreController<T> : GenericStoreController<T>, IClothingStoreController where T : IClothingStoreView
	{
		public ClothingStoreController() : base()
		{
		}

		~ClothingStoreController()
		{
		}

		protected override void SetupComponentsControllers()
		{
			base.SetupComponentsControllers();

			IClothingCategoriesController clothingCategoriesController =
				CategoriesController as IClothingCategoriesController;
			IClothingCartController clothingCartController = CartController as IClothingCartController;

			if (clothingCategoriesController != null && clothingCartController != null)
			{
				// The subscription uses +=, so Cleanup must remove it with -=. Otherwise a
				// repeated setup would stack duplicate handlers.
				clothingCategoriesController.DefaultAvatarItemAdd += clothingCartController.DefaultAvatarItemAdd;
				// This is a plain assignment, so it replaces any earlier lookup. Cleanup sets it
				// back to null.
				clothingCategoriesController.GetAvatarDefaultSku = clothingCartController.GetAvatarDefaultSku;
			}
		}

		protected override void Cleanup()
		{
			IClothingCategoriesController clothingCategoriesController =
				CategoriesController as IClothingCategoriesController;
			IClothingCartController clothingCartController = CartController as IClothingCartController;

			if (clothingCategoriesController != null && clothingCartController != null)
			{
				clothingCategoriesController.DefaultAvatarItemAdd -= clothingCartController.DefaultAvatarItemAdd;
				clothingCategoriesController.GetAvatarDefaultSku = null;
			}

			// The base cleanup runs last, after the links to both controllers are removed.
			base.Cleanup();
		}
	}
}
