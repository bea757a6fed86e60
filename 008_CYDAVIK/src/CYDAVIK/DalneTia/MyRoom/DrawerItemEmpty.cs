/*
 * A placeholder cell in the drawer. It shows one of two fixed messages, chosen by whether the
 * entry is marked not available, and hides its shelf image on the last entry. Like the other
 * cells, it applies the entry's collapse state when it is bound or refreshed.
 */
using CYDAVIK.DalneTia.MyRoom.Data;
using CYDAVIK.Core.V1.Settings;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class DrawerItemEmpty : DrawerItemCellView
	{
		private const string NOT_AVAIL_TEXT =
			 "This item is not\n" +
			 "availble in this\n" +
			 "location.";
		private const string EMPTY_TEXT =
			 "You do not have \n" +
			 "any items in this\n" +
			 "category.";

		private const string SHELF_OBJECT = "ShelfImage";
		private TMPro.TextMeshProUGUI DescriptionText;
		private GameObject ShelfImage;

		public override void SetData(MDrawerItem drawerItem)
		{
			base.SetData(drawerItem);
			MSubCategoryEmptyItem item = this.Data as MSubCategoryEmptyItem;
			// The text and the shelf object are looked up once and kept while the view is reused.
			if (DescriptionText == null)
			{
				DescriptionText = this.gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>();
			}
			if(ShelfImage == null)
			{
				ShelfImage = transform.Find(SHELF_OBJECT).gameObject;
			}

			if(QualityManager.GetAspect() == AspectRatio.WIDE_16_10)
			{
				DescriptionText.margin.Set(10, 0, 5, 0);
			}
			else
			{
				DescriptionText.margin.Set(13, 0, 5, 0);
			}

			if(item.notAvailable)
			{
				DescriptionText.SetText(NOT_AVAIL_TEXT);
			}
			else
			{
				DescriptionText.SetText(EMPTY_TEXT);
			}

			if(item.isLast)
			{
				ShelfImage.SetActive(false);
			}
			else
			{
				ShelfImage.SetActive(true);
			}

			CollapseCell(this.Data.isCollapsed);
		}

		public override void Clear()
		{
			if(this.DescriptionText != null)
			{
				this.DescriptionText.SetText(string.Empty);
			}
			// Puts the view back in the visible, interactive state while it sits unbound.
			CollapseCell(false);
			base.Clear();
		}

		public override void RefreshCellView()
		{
			CollapseCell(this.Data.isCollapsed);
		}
	}
}
