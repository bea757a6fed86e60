using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// Hamster shop categories controller; it injects the hamster constants and otherwise keeps
    /// the generic behaviour.
    /// </summary>
    public class HamsterStoreCategoriesController : GenericCategoriesController<IHamsterStoreCategoriesView>
    {
        [Inject]
        protected IHamsterStoreConstants _constants = null;

        public HamsterStoreCategoriesController() : base() { }
    }
}
