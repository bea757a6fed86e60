/*
 * Joins the store cart controller with a view controller. It adds settable callbacks for cart
 * interaction, content updates and sku selection, plus a cart check, whole-cart purchase and
 * single-item purchase.
 */
using System;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IGenericCartController : ICartController, IViewController
    {
        Action OnCartInteraction { get; set; }
        Action OnCartContentsUpdate { get; set; }
        bool isItemInCart(IItem item);
        void PurchaseCart();
        void SingleItemPurchase(IItemSku itemSku);
        /// <summary>
        /// Its string and long parameters match the string overload of SelectItemSku on the
        /// categories controller.
        /// </summary>
        Action<string, long> SelectItemSku { get; set; }
    }
}
