/*
 * Extends the generic cart controller with avatar defaults: a default sku per category type,
 * adding a default item, and a check named for cart or default.
 */
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IClothingCartController : IGenericCartController
    {
        bool isItemInCartOrDefault(IItem item);
        long GetAvatarDefaultSku(string categoryType);
        void DefaultAvatarItemAdd(IItemSku Sku);
    }
}
