/*
 * Handles item taps in the hamster shop. A tap is ignored while the input manager reports a
 * process in progress; otherwise the SKU is logged to analytics and the base ItemPurchase flow
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;

using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class HamsterStoreItemsController : GenericItemsController<IGenericItemsView>
    {
        public HamsterStoreItemsController() : base() { }

        protected override void OnShoppingItemClicked(IItemSku itemSku)
        {
            if(_inputManager.IsProcess())
            {
                return;
            }

            _analyticsService.SendClickItem(itemSku.sku);
            ItemPurchase(itemSku);
        }
    }
}
