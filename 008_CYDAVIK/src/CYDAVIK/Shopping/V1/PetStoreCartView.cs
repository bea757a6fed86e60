/*
 * Uses GenericCartView unchanged as the pet cart's view type.
 */
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class PetStoreCartView : GenericCartView
    {
        public PetStoreCartView() : base() { }

    }
}
