/*
 * Holds one named subcategory's items in payload order plus a member-item-id-to-index map, with a
 * display name and audio id set later by MModel.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MSubCategory : MDrawerItem
	{
		public string displayName;
		public List<MSubCategoryItem> items;
		public Dictionary<long, int> itemIndexReference;
		public string audioUniqueId;

		public MSubCategory(GetInfoSubCategory subCategory)
		{
			// The name is the payload's m_type, which MCategory and the MModel string lookups use
			// as the key.
			this.name = subCategory.m_type;
			items = new List<MSubCategoryItem>();
			this.itemIndexReference = new Dictionary<long, int>();
			for (int i = 0; i < subCategory.m_items.Length; i++)
			{
				GetInfoSubCategoryItem item = subCategory.m_items[i];
				AddItem(item);
			}
		}

		public void DataAppend(GetInfoSubCategory payload)
		{
			for (int i = 0; i < payload.m_items.Length; i++)
			{
				GetInfoSubCategoryItem item = payload.m_items[i];
				AddItem(item);
			}
		}

		private void AddItem(GetInfoSubCategoryItem payload)
		{
			MSubCategoryItem item = new MSubCategoryItem(payload);
			this.items.Add(item);
			int index = this.items.Count - 1;
			// Add throws if a member item id repeats, across the constructor and every DataAppend
			// call.
			this.itemIndexReference.Add(item.memberItemId, index);
		}

	}
}
