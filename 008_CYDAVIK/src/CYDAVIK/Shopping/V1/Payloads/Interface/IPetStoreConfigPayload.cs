using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Payloads.Interface
{
    /// <summary>
    /// Platform store config of the pet store.
    /// </summary>
    public interface IPetStoreConfigPayload : IStoreConfigPayload
    {
    }
}
