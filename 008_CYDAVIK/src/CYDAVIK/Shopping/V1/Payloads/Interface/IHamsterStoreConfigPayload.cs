using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Payloads.Interface
{
    /// <summary>
    /// Platform store config of the hamster store.
    /// </summary>
    public interface IHamsterStoreConfigPayload : IStoreConfigPayload
    {
    }
}
