/*
 * Declares the outfit ticket, which adds and removes skus and offers update and purchase calls. It
 * also has settable callbacks for a single-item purchase and a multi-item purchase.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IClothingCartTicketController : IViewController
    {
        void ItemSkuAdd(IItemSku itemSku);
        void ItemSkuRemove(IItemSku itemSku);
        void TicketUpdate();
        void Purchase();
        Action<IItemSku> SingleItemPurchase { get; set; }
        Action<List<IItemSku>> PurchasesItems { get; set; }
    }
}
