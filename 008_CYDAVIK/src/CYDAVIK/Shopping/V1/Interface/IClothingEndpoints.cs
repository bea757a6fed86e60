/*
 * Adds the avatar items endpoint to the store endpoints.
 */
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IClothingEndpoints : IStoreEndpoints
    {
        string GET_AVATAR_ITEMS { get; }
    }
}
