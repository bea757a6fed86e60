/*
 * Holds the platform store payload, with CleanUp for teardown.
 */
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IStoreConfig
    {
        IPlatformStorePayload platformStorePayload { get; set; }

        void CleanUp();
    }
}
