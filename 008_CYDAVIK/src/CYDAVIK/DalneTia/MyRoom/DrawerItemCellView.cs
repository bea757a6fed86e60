/*
 * Base for the drawer cells: it keeps the bound entry and shows or hides the cell through its
 * CanvasGroup. The CanvasGroup is fetched on the first SetData, so CollapseCell needs SetData to
 * have run first.
 */
using CYDAVIK.DalneTia.MyRoom.Data;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class DrawerItemCellView : EnhancedScrollerCellView
	{
		private CanvasGroup CanvasGroup;
		protected MDrawerItem Data;

		public virtual void SetData(MDrawerItem data)
		{
			this.Data = data;
			if(CanvasGroup == null)
			{
				CanvasGroup = GetComponent<CanvasGroup>();
			}
		}

		public virtual void Clear()
		{
			this.Data = null;
		}

		protected virtual void CollapseCell(bool isCollapsed)
		{
			// A collapsed cell stays active but is invisible and takes no input.
			if (isCollapsed)
			{
				CanvasGroup.alpha = 0.0f;
				CanvasGroup.blocksRaycasts = false;
				CanvasGroup.interactable = false;
			}
			else
			{
				CanvasGroup.alpha = 1.0f;
				CanvasGroup.blocksRaycasts = true;
				CanvasGroup.interactable = true;
			}
		}
	}
}
