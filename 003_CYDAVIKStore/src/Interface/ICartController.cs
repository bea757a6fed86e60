/*
 * Cart operations: add or remove one SKU, or purchase a list of SKUs. A settable callback receives
 * an integer ticket adjustment.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Store.Interface {
    
    public interface ICartController {
        
        Action<int> TicketsAdjust { get; set; }

        void ItemAdd( IItemSku Sku );

        void ItemRemove( IItemSku Sku );

        void PurchasesItems( List<IItemSku> itemSkus );
    }

}
