/*
 * Platform store payload that also returns default avatar info.
 */
using Store.Payloads.Interface;

namespace CYDAVIK.Store.Interface
{
    public interface IClothingPlatformStorePayload : IPlatformStorePayload
    {
        IAvatarInfoPayload AvatarDefaultInfoGet();
    }
}
