/*
 * Config payload that yields a platform store payload through a method rather than a property.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
	public interface IPetAreaConfigPayload
    {
        IPlatformStorePayload PlatformStorePayload();
    }
}
