using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Payloads.Interface
{
    /// <summary>
    /// Platform store config of the furniture store.
    /// </summary>
    public interface IFurnitureStoreConfigPayload : IStoreConfigPayload
    {
    }
}
