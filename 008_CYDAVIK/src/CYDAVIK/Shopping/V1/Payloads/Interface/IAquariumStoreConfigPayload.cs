using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Payloads.Interface
{
    /// <summary>
    /// Platform store config of the aquarium store.
    /// </summary>
    public interface IAquariumStoreConfigPayload : IStoreConfigPayload
    {
    }
}
