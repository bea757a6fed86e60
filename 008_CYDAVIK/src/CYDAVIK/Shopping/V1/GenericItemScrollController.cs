/*
 * Drives a vertical EnhancedScroller that lays out a flat item list in rows of ITEMS_PER_ROW
 * cells. The constructor resolves the services the cells need. Initialize adds the scroller, loads
 * the row prefab from Resources and hooks the scroll and cart events, so it must run before
 * SetData, the properties or CleanUp. When a row becomes visible it gets its slice of the list,
 * and the controller passes its click, hold, ticket and variant events outward. Cart updates
 * rewrite each item's isSelected flag and refresh the visible rows.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Store.Interface;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
	public class GenericItemScrollController : IScrollController, IEnhancedScrollerDelegate
	{
		/// <summary>
		/// Initialize reads both fields, so they must be set before it runs.
		/// </summary>
		[Inject] protected IGenericCartController _cartController;
		[Inject] protected IStoreConstants _constants;

		/// <summary>
		/// Row r shows indices r*CellsPerRow through r*CellsPerRow+CellsPerRow-1.
		/// </summary>
		protected List<IItem> DataList;
		public int CellsPerRow;
		public string CellPrefab;

		protected GenericRowCellView CellView;
		protected EnhancedScroller Scroller;

		public event Action<Vector2> OnValueChanged;
		public event Action<IItemSku> OnItemClicked;
		public event Action<IItemSku> OnItemHold;
		public event Action<IItemSku> OnItemTicketClicked;
		public event Action<IItemSku> OnVariantClicked;
		public event Action<IItemSku> OnItemWithDisplayedSwatchSelectorUpdated;

		protected IContainer _container;
		private IStoreImageService _imageService;
		private IStoreAssetService _assetService;
		private IButtonFactory _buttonFactory;
		private IItemVariantSelectorFactory _variantSelectorFactory;
		private IStoreAudioService _audioService;
		private IStoreAnalyticsService _analyticsService;

		/// <summary>
		/// Resolves each service once; the same instances are handed to every cell.
		/// </summary>
		protected GenericItemScrollController(IContainer container)
		{
			_container = container;

			_imageService = _container.Resolve<IStoreImageService>();
			_assetService = _container.Resolve<IStoreAssetService>();
			_buttonFactory = _container.Resolve<IButtonFactory>();
			_variantSelectorFactory = _container.Resolve<IItemVariantSelectorFactory>();
			_audioService = _container.Resolve<IStoreAudioService>();
			_analyticsService = _container.Resolve<IStoreAnalyticsService>();
		}

		public virtual void Initialize( GameObject scrollerGameObject )
		{
			// Initialize Enhanced Scroller Settings
			scrollerGameObject.gameObject.SetActive(false);
			
			Scroller = scrollerGameObject.AddComponent<EnhancedScroller>();
			// RectOffset order is left, right, top, bottom: 3, 0, 185 and 15 pixels.
			Scroller.padding = new RectOffset(3, 0, /*Top padding*/185, /*Bottom Padding*/15);
			
			scrollerGameObject.gameObject.SetActive(true);
			
			// Set vertical position to zero
			RectTransform rt = Scroller.ScrollRect.content;
			Vector2 pos = rt.anchoredPosition;
			// Only x is reset; the content keeps its y position.
			rt.anchoredPosition = new Vector2(0, pos.y);

			CellPrefab = _constants.SCROLLER_ROW_PREFAB;
			CellsPerRow = _constants.ITEMS_PER_ROW;

			GameObject cellObject = Resources.Load<GameObject>(CellPrefab);
			// Template component handed to scroller.GetCellView for each row.
			CellView = cellObject.GetComponent<GenericRowCellView>();

			Scroller.Delegate = this;
			// Rows get their data in this callback; GetCellView only returns a view.
			Scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

			Scroller.ScrollRect.onValueChanged.AddListener(OnScrollChanged);

			// Move the scroll bar back to bottom of hierarchy.
			int idx = Scroller.ScrollRect.transform.childCount - 1;
			Scroller.ScrollRect.verticalScrollbar.transform.SetSiblingIndex(idx);

			_cartController.OnCartContentsUpdate += OnCartContentsUpdate;
			_cartController.OnCartInteraction += OnCartInteraction;
		}

		public virtual float ScrollPosition
		{
			get
			{
				return Scroller.ScrollPosition;
			}
			set
			{
				Scroller.ScrollPosition = value;
			}
		}

		public virtual Vector2 Velocity
		{
			get
			{
				return Scroller.Velocity;
			}
			set
			{
				Scroller.Velocity = value;
			}
		}

		/// <summary>
		/// A null list keeps the previous data. The scroll position is reset before the rows are
		/// rebuilt, and OnCartContentsUpdate then sets the checkmarks on the new list.
		/// </summary>
		public virtual void SetData( List<IItem> itemList )
		{
			if ( itemList == null )
			{
				Debug.LogError( "Null Data sent to scroll controller" );
				return;
			}

			Scroller.ScrollPosition = 0;

			DataList = itemList;
			Scroller.ClearAll();
			Scroller.ReloadData(0);

			// Update checkmarks for selected items
			OnCartContentsUpdate();
		}

		protected virtual void OnScrollChanged(Vector2 newPosition)
		{
			if (OnValueChanged != null)
			{
				OnValueChanged(newPosition);
			}

			// Any scroll reports null, meaning that no swatch selector is shown.
			setItemWithDisplayedSwatchSelector(null);
		}

		public virtual int GetNumberOfCells( EnhancedScroller scroller )
		{
			if ( DataList != null )
			{
				// Example: 10 items at 4 per row gives ceil(2.5) = 3 rows, and the last row fills
				// only 2 cells.
				return Mathf.CeilToInt( (( float ) DataList.Count ) / ( CellsPerRow ) );
			}
			return 0;
		}

		public virtual float GetCellViewSize( EnhancedScroller scroller, int dataIndex )
		{
			// Every row has the same fixed height.
			return 228f;
		}

		public virtual EnhancedScrollerCellView GetCellView( EnhancedScroller scroller, int dataIndex, int cellIndex )
		{
			GenericRowCellView cellView = scroller.GetCellView( CellView ) as GenericRowCellView;

			return cellView;
		}

		/// <summary>
		/// Subscribing on show and unsubscribing on hide keeps one handler per row while it is
		/// visible. Example: row 2 with 4 per row gets items 8 to 11.
		/// </summary>
		protected virtual void CellViewVisibilityChanged( EnhancedScrollerCellView cellView )
		{
			GenericRowCellView genericView = cellView as GenericRowCellView;

			if ( genericView.active )
			{
				// For this item, provide cached data for this cell
				// New implementation creates a newCellView each time. Pending optimization of implementing a container for the cellView
				genericView.SetData( ref DataList, genericView.dataIndex * CellsPerRow, CellsPerRow, this, _imageService, _assetService, _buttonFactory, _variantSelectorFactory, _audioService, _analyticsService );
				genericView.OnItemClicked += OnShoppingItemClicked;
				genericView.OnItemHold += OnShoppingItemHold;
				genericView.OnTicketClicked += OnShoppingItemTicketClicked;
				genericView.OnVariantClicked += OnShoppingItemVariantClicked;
			}
			else
			{
				genericView.Clear();
				genericView.OnItemClicked -= OnShoppingItemClicked;
				genericView.OnItemHold -= OnShoppingItemHold;
				genericView.OnTicketClicked -= OnShoppingItemTicketClicked;
				genericView.OnVariantClicked -= OnShoppingItemVariantClicked;
			}
		}

		/// <summary>
		/// A clicked item is reported as the one whose swatch selector is shown.
		/// </summary>
		protected virtual void OnShoppingItemClicked(IItemSku itemSku)
		{
			if (OnItemClicked != null)
			{
				OnItemClicked(itemSku);
			}

			setItemWithDisplayedSwatchSelector(itemSku);
		}

		protected virtual void OnShoppingItemHold(IItemSku itemSku)
		{
			if (OnItemHold != null)
			{
				OnItemHold(itemSku);
			}
		}

		protected virtual void OnShoppingItemTicketClicked(IItemSku itemSku)
		{
			if (OnItemTicketClicked != null)
			{
				OnItemTicketClicked(itemSku);
			}

			setItemWithDisplayedSwatchSelector(itemSku);
		}

		protected virtual void OnShoppingItemVariantClicked(IItemSku itemSku)
		{
			if (OnVariantClicked != null)
			{
				OnVariantClicked(itemSku);
			}
		}

		/// <summary>
		/// Asks the cart about every item, not only the visible ones. RefreshActiveCellViews then
		/// makes each visible row refresh its cells, which also reloads their images.
		/// </summary>
		protected virtual void OnCartContentsUpdate()
		{
			if ( DataList == null )
			{
				Debug.LogError( "Cannot update selected items before item list is initialized" );
				return;
			}

			for ( int i = 0; i < DataList.Count; i++ )
			{
				bool isCurrentItemInCart = _cartController.isItemInCart( DataList[i] );

				DataList[i].isSelected = isCurrentItemInCart;
			}

			// Refresh the selected values on each cell view
			Scroller.RefreshActiveCellViews();
		}

		protected virtual void OnCartInteraction()
		{
			setItemWithDisplayedSwatchSelector(null);
		}

		public virtual void setItemWithDisplayedSwatchSelector(IItemSku itemSku)
		{
			if (OnItemWithDisplayedSwatchSelectorUpdated != null)
			{
				OnItemWithDisplayedSwatchSelectorUpdated(itemSku);
			}
		}

		/// <summary>
		/// The scroll listener and the cart handlers are removed here.
		/// </summary>
		public virtual void CleanUp()
		{
			// Scroller is used unchecked, so Initialize must have run.
			Scroller.ScrollRect.onValueChanged.RemoveListener(OnScrollChanged);

			if (_cartController != null)
			{
				_cartController.OnCartContentsUpdate -= OnCartContentsUpdate;
				_cartController.OnCartInteraction -= OnCartInteraction;
			}

			if (_imageService != null)
			{
				// These are the same service instances that every cell was given.
				_imageService.CleanUp();
			}

			if (_assetService != null)
			{
				_assetService.CleanUp();
			}

			_cartController = null;
			_constants = null;
			_imageService = null;
			_assetService = null;
			_buttonFactory = null;
			_variantSelectorFactory = null;
			_audioService = null;
			_analyticsService = null;
		}

	}
}
