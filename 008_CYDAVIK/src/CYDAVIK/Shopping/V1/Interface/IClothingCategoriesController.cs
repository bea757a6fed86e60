/*
 * Adds two settable delegates whose signatures match the clothing cart controller's
 * GetAvatarDefaultSku and DefaultAvatarItemAdd, so those methods can be assigned to them.
 */
using System;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IClothingCategoriesController : IGenericCategoriesController
    {
        Func<string, long> GetAvatarDefaultSku { get; set; }
        Action<IItemSku> DefaultAvatarItemAdd { get; set; }
    }
}
