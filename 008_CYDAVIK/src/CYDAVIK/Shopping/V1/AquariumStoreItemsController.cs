/*
 * Handles a click on an aquarium shop item. The click is ignored while the input manager reports
 * processing; otherwise it is logged with its sku and passed to the purchase flow.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.UIServices.V1;
using CYDAVIK.Store;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    public class AquariumStoreItemsController : GenericItemsController<IGenericItemsView>
    {
        protected override void OnShoppingItemClicked( Store.Interface.IItemSku itemSku )
        {
            // Returning here drops clicks that arrive during an ongoing process, before any
            // analytics is sent.
            if( _inputManager.IsProcess() )
            {
                return;
            }

            _analyticsService.SendClickItem( itemSku.sku );

            ItemPurchase( itemSku );
        }
    }
}
