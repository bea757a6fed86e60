/*
 * An EnhancedScroller row holding a fixed array of item cells. SetData fills up to numberOfItems
 * of them from a slice of the shared list and hides the rest. Each cell's events are forwarded
 * through the row's own four events. The row subscribes to its cells once, in Awake, and
 * unsubscribes in OnDestroy, while the scroll controller subscribes to the row only while it is
 * visible.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Shopping.V1.Interface;
using EnhancedUI.EnhancedScroller;

namespace CYDAVIK.Shopping.V1
{
    public class GenericRowCellView : EnhancedScrollerCellView
    {
        public GenericItemCellView[] itemCells;

        public event Action<IItemSku> OnItemClicked;
        public event Action<IItemSku> OnItemHold;
        public event Action<IItemSku> OnTicketClicked;
        public event Action<IItemSku> OnVariantClicked;

        void Awake()
        {
            for ( int i = 0; i < itemCells.Length; i++ )
            {
                itemCells[i].OnItemClicked += OnShoppingItemClicked;
                itemCells[i].OnItemHold += OnShoppingItemHold;
                itemCells[i].OnTicketClicked += OnShoppingItemTicketsClicked;
                itemCells[i].OnVariantClicked += OnShoppingItemVariantClicked;
            }
        }

        private void OnDestroy()
        {
            for (int i = 0; i < itemCells.Length; i++)
            {
                itemCells[i].OnItemClicked -= OnShoppingItemClicked;
                itemCells[i].OnItemHold -= OnShoppingItemHold;
                itemCells[i].OnTicketClicked -= OnShoppingItemTicketsClicked;
                itemCells[i].OnVariantClicked -= OnShoppingItemVariantClicked;
            }
        }

        /// <summary>
        /// ResetCells first hides and clears every cell, so a recycled row shows nothing stale.
        /// Example: 10 items, start 8, 4 per row gives cells 0 and 1 items 8 and 9, while cells 2
        /// and 3 stay hidden. numberOfItems must not exceed itemCells.Length.
        /// </summary>
        public void SetData( ref List<IItem> data, int startingIndex, int numberOfItems, IScrollController scrollController, IStoreImageService imageService, IStoreAssetService assetService, IButtonFactory buttonFactory, IItemVariantSelectorFactory variantSelectorFactory, IStoreAudioService audioService, IStoreAnalyticsService analyticsService )
        {
            ResetCells();

            for ( int i = 0; i < numberOfItems; i++ )
            {
                int index = startingIndex + i;
                // Stops at the end of the list, which only the last row reaches.
                if ( index < data.Count )
                {
                    GenericItemCellView itemView = itemCells[i];
                    itemView.gameObject.SetActive( true );
                    itemView.SetData( data[ startingIndex + i ], scrollController, imageService, assetService, buttonFactory, variantSelectorFactory, audioService, analyticsService );
                }
            } 
        }

        public void Clear()
        {
            ResetCells();
        }

        private void ResetCells()
        {
            // Clear the item cells
            for ( int i = 0; i < itemCells.Length; i++ )
            {
                GenericItemCellView itemView = itemCells[i];
                itemView.Clear();
                itemView.gameObject.SetActive( false );
            }
        }

        private void OnShoppingItemClicked( IItemSku itemSku )
        {
            if ( OnItemClicked != null )
            {
                OnItemClicked( itemSku );
            }
        }

        private void OnShoppingItemHold( IItemSku itemSku )
        {
            if ( OnItemHold != null )
            {
                OnItemHold( itemSku );
            }
        }

        private void OnShoppingItemTicketsClicked( IItemSku itemSku )
        {
            if ( OnTicketClicked != null )
            {
                OnTicketClicked( itemSku );
            }
        }

        /// <summary>
        /// Cells with no item return at once from their own RefreshCellView.
        /// </summary>
        public override void RefreshCellView()
        {
            for (int i = 0; i < itemCells.Length; i++)
            {
                itemCells[i].RefreshCellView();
            }
        }

        private void OnShoppingItemVariantClicked(IItemSku itemSku)
        {
            if (OnVariantClicked != null)
            {
                OnVariantClicked(itemSku);
            }
        }
    }
}
