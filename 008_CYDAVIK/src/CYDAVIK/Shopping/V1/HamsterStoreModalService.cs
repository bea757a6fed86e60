/*
 * Reuses StoreModalService unchanged under the hamster type that the context binds.
 */
namespace CYDAVIK.Shopping.V1
{
    public class HamsterStoreModalService : StoreModalService
    {
        public HamsterStoreModalService() : base() { }
    }
}
