/*
 * Builds items and SKUs for a category. SKU creation takes an item index and a SKU key, the same
 * arguments the ICategoryItemsPayload getters use.
 */
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Store.Interface
{
    public interface IItemFactory
    {

        IItem CreateItem();

        List< IItem > CreateItemList( ICategory category );

        IItemSku CreateSku( ICategory category, IItem item, int itemIndex, string skuKey );

        List< IItemSku > CreateSkuList( ICategory category, IItem item, int itemIndex  );
        void CleanUp ();
    }
}
