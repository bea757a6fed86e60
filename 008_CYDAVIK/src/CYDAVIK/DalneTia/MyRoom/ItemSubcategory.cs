/*
 * Header cell for one subcategory: it shows the title and a chevron, and a click opens or closes
 * its group. Toggling writes the new collapse flag into its own entry, into each item of the
 * subcategory and into its linked entries, then refreshes the drawer. Binding reads the open state
 * back from the entry's collapse flag, so the state lives in the data and not in the reused view.
 */
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.DalneTia.MyRoom.Data;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class ItemSubcategory : DrawerItemCellView
	{
		private const string DRAWER_ITEM_PREFAB = "!PrefabsForBuildOnly/MyRoom/MyRoomDrawerItem";

		private Button titleBox;
		private TMPro.TextMeshProUGUI subcategoryTitle;
		private const string TITLE_TRANSFORM = "Title";
		private const string CHEVRON_TRANSFORM = "holder/Chevron";
		private Transform chevron;
		private const string EMPTY_ITEM = "MyRoomEmptyDrawer";
		private const string SHELF_IMAGE = "ShelfImage";
		
		private bool isEmpty;

		public string audioId;
		public bool isOpen = true;

		public void ToggleOpen(bool fromClick = false)
		{
			SetIsOpen(!isOpen);
			// The subcategory's sound plays only when a click opens it, not when it closes or is
			// toggled from code.
			if(fromClick && isOpen)
			{
				UnityAudioPlayerController.instance.PlaySoundById(audioId);
			}
			Drawer.Instance.Refresh(true);
		}

		private void SetIsOpen(bool isOpen)
		{
			this.isOpen = isOpen;
			bool isCollapsed = !this.isOpen;
			Data.isCollapsed = isCollapsed;
			MSubCategory item = this.Data as MSubCategory;

			List<MSubCategoryItem> items = item.items;
			int count = items.Count;
			for(int i = 0; i < count; i++)
			{
				items[i].isCollapsed = isCollapsed;
			}

			List<MDrawerItem> linkedItems = item.linkedItems;
			count = linkedItems.Count;
			for(int i = 0; i < count; i++)
			{
				linkedItems[i].isCollapsed = isCollapsed;
			}

			if (this.isOpen)
			{
				// When open, the chevron turns 180 degrees about the z axis; when closed, it goes
				// back to 0.
				chevron.localRotation = Quaternion.AngleAxis(180, Vector3.forward);
			}
			else
			{
				chevron.localRotation = Quaternion.AngleAxis(0, Vector3.forward);
			}
		}

		public override void SetData(MDrawerItem drawerItem)
		{
			base.SetData(drawerItem);
			MSubCategory item = this.Data as MSubCategory;
			audioId = item.audioUniqueId;
			SetupTitleBox(item.displayName, true);
			SetIsOpen(!item.isCollapsed);
		}

		public override void Clear()
		{
			base.Clear();
		}

		private void SetupTitleBox(string name, bool showTitle)
		{
			// These are looked up again on every binding, not cached.
			titleBox = transform.Find(TITLE_TRANSFORM).GetComponent<Button>();
			chevron = titleBox.transform.Find(CHEVRON_TRANSFORM);
			subcategoryTitle = titleBox.GetComponentInChildren<TMPro.TextMeshProUGUI>();
			subcategoryTitle.text = name;
			titleBox.gameObject.SetActive(showTitle);
			gameObject.name = name;
		}

		public void CheckEmpties()
		{
			if(this.isEmpty)
			{
				Transform placeholder = this.transform.Find(EMPTY_ITEM);
				GameObject shelfImage = placeholder.Find(SHELF_IMAGE).gameObject;
				shelfImage.SetActive(false);
			}
		}
	}
}
