using CYDAVIK.Avatar.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// Store web provider that also fetches the avatar layer textures.
    /// </summary>
    public interface IClothingWebServicesProvider : IStoreWebServicesProvider, IAvatarWebService
    {
    }
}
