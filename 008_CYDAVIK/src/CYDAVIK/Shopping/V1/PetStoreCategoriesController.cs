/*
 * Runs the generic categories logic against IPetStoreCategoriesView and receives
 * IPetStoreConstants by injection; it adds no methods of its own.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class PetStoreCategoriesController : GenericCategoriesController<IPetStoreCategoriesView>
    {
        [Inject]
        protected IPetStoreConstants _constants = null;

        public PetStoreCategoriesController() : base() { }

        ~PetStoreCategoriesController() { }
    }
}
