/*
 * Gives access to the platform store payload through one method.
 */
namespace CYDAVIK.Store.Interface
{
    public interface IStoreConfigPayload
    {
        IPlatformStorePayload PlatformStorePayload();
    }
}
