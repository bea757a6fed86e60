/*
 * Feeds a flat list of drawer entries to an EnhancedScroller as its delegate. Each entry's runtime
 * type selects a row in a type table that holds two cell sizes and a prefab path. The scroller
 * asks for the count, then a size for each index, then a view built from that type's prefab. When
 * a view becomes visible the controller binds it to the entry at its data index, and clears it
 * when it leaves view. SetData reloads the scroller it holds, so a scroller must be set before
 * data is given.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class DrawerDataController :IEnhancedScrollerDelegate
	{
		private const string SUBCATEGORY_PREFAB = "!PrefabsForBuildOnly/MyRoom/MyRoomSubcategory";
		private const string SUBCATEGORY_ITEM_PREFAB = "!PrefabsForBuildOnly/MyRoom/MyRoomDrawerItem";
		private const string EMPTY_ITEM_PREFAB = "!PrefabsForBuildOnly/MyRoom/MyRoomEmptyDrawer";

		/// <summary>
		/// Keyed by exact runtime type, so an entry whose type is not one of the three keys makes
		/// the size and view lookups throw KeyNotFoundException.
		/// </summary>
		private Dictionary<Type, DrawerItemInfo> DrawerItemsCellInfo;

		public DrawerDataController()
		{
			Setup();
		}

		public DrawerDataController(List<Data.MDrawerItem> drawerItems, EnhancedScroller enhancedScroller)
		{
			EnhancedScroller = enhancedScroller;
			SetData(drawerItems);
			Setup();
		}

		private void Setup()
		{
			DrawerItemsCellInfo = new Dictionary<Type, DrawerItemInfo>()
			{
				{ typeof(Data.MSubCategory), 
					new DrawerItemInfo(38.01f, 38.01f, SUBCATEGORY_PREFAB) },
				{ typeof(Data.MSubCategoryItem), 
					new DrawerItemInfo(145.21f, 0.00f, SUBCATEGORY_ITEM_PREFAB) },
				{ typeof(Data.MSubCategoryEmptyItem), 
					new DrawerItemInfo(98.30f, 0.00f, EMPTY_ITEM_PREFAB) }
			};
		}

		private EnhancedScroller EnhancedScroller;

		/// <summary>
		/// The previous scroller is unhooked first, so it stops calling into this controller once
		/// replaced.
		/// </summary>
		public void SetScroller(EnhancedScroller scroller)
		{
			if (EnhancedScroller != null)
			{
				EnhancedScroller.Delegate = null;
				EnhancedScroller.cellViewVisibilityChanged = null;
			}

			EnhancedScroller = scroller;
			
			EnhancedScroller.Delegate = this;
			EnhancedScroller.cellViewVisibilityChanged = CellViewVisibilityChanged;
		}

		private List<Data.MDrawerItem> DataList;

		public void SetData(List<Data.MDrawerItem> drawerItems)
		{
			DataList = drawerItems;
			EnhancedScroller.ReloadData();
		}

		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			if(DataList != null)
			{
				return DataList.Count;
			}
			return 0;
		}

		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			Data.MDrawerItem item = DataList[dataIndex];
			// Each type's row holds two sizes, and the row's indexer picks one by the entry's
			// collapse flag.
			float size = DrawerItemsCellInfo[item.GetType()][item.isCollapsed];
			return size;
		}

		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			Data.MDrawerItem item = DataList[dataIndex];
			DrawerItemCellView cellView =
				scroller.GetCellView(DrawerItemsCellInfo[item.GetType()].CellView) as DrawerItemCellView;
			if(item.name != null)
			{
				cellView.gameObject.name = item.name;
			}
			return cellView;
		}

		private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
		{
			DrawerItemCellView itemView = cellView as DrawerItemCellView;
			if(itemView.active)
			{
				// A view can come back for a different index, so it is rebound from DataList each
				// time it turns visible and emptied when it is hidden.
				itemView.SetData(DataList[itemView.dataIndex]);
			}
			else
			{
				itemView.Clear();
			}
		}
	}
}
