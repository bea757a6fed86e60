using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Payloads.Interface
{
    /// <summary>
    /// Platform store config of the toy store.
    /// </summary>
    public interface IToyStoreConfigPayload : IStoreConfigPayload
    {
    }
}
