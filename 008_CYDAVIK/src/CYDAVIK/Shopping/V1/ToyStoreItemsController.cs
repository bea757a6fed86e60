/*
 * Handles clicks on toy store items by logging the sku to analytics and then starting the purchase
 * flow.
 */
using CYDAVIK.Shopping.V1.Interface;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class ToyStoreItemsController : GenericItemsController<IGenericItemsView>
    {
        public ToyStoreItemsController() : base()
        {
        }

        /// <summary>
        /// Event handler
        /// </summary>
        protected override void OnShoppingItemClicked(IItemSku itemSku)
        {
            // Clicks that arrive while the input manager reports processing are dropped without
            // sending analytics.
            if (_inputManager.IsProcess())
            {
                return;
            }

            _analyticsService.SendClickItem(itemSku.sku);

            ItemPurchase(itemSku);
        }
    }
}
