using CYDAVIK.Store.Interface;
using CYDAVIK.KrakenIoc.Core.V1;
using Store.Payloads.Interface;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// Modal service for Furniture Store.
    /// </summary>
    public class FurnitureStoreModalService : StoreModalService
    {
        /// <summary>
        /// Uses the base modal behaviour unchanged; exists so the context can bind a store-specific
        /// type.
        /// </summary>
        public FurnitureStoreModalService() : base() { }
    }
}
