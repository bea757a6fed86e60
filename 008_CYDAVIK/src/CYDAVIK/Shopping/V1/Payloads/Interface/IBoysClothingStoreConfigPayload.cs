using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Payloads.Interface
{
    /// <summary>
    /// Platform store config of the boys clothing store.
    /// </summary>
    public interface IBoysClothingStoreConfigPayload : IStoreConfigPayload
    {
    }
}
