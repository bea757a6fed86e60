/*
 * Pet-store modal service that adds nothing to StoreModalService.
 */
namespace CYDAVIK.Shopping.V1
{
    public class PetStoreModalService : StoreModalService
    {
        public PetStoreModalService() :
            base()
        {
        }
    }
}
