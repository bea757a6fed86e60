/*
 * Furniture categories controller that adds only an injected furniture constants field to the
 * generic categories controller.
 */
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class FurnitureStoreCategoriesController : GenericCategoriesController<IFurnitureStoreCategoriesView>
    {
        /// <summary>
        /// Filled by the IoC container through the Inject attribute rather than by the constructor.
        /// </summary>
        [Inject(null)] protected IFurnitureStoreConstants _constants;

        public FurnitureStoreCategoriesController() : base()
        {
        }

        ~FurnitureStoreCategoriesController()
        {
        }
    }
}
