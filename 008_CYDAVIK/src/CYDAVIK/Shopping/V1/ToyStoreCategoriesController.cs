/*
 * Toy-store categories controller. It only adds an injected IToyStoreConstants to the generic
 * controller; its constructor and finalizer are empty.
 */
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Shopping.V1.Payloads.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class ToyStoreCategoriesController : GenericCategoriesController<IToyStoreCategoriesView>
    {
        // property injection
        [Inject]
        protected IToyStoreConstants _constants;

        public ToyStoreCategoriesController() : base()
        {
        }

        ~ToyStoreCategoriesController()
        {
        }
    }
}
