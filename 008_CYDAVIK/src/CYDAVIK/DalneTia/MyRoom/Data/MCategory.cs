/*
 * Models one catalog category as either a flat list of new items or a list of named subcategories,
 * each list paired with a dictionary from a key to its list index so lookups avoid scanning. The
 * new-items constructor fills items and itemIndexReference and leaves subCategories null; the
 * category constructor does the reverse.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MCategory
	{
		public MModel.MCategoryTypes categoryType;
		public List<MSubCategory> subCategories;									// The list of sub categories
		public Dictionary<string, int> subCategoryIndexReference;

		public List<MSubCategoryItem> items;										// The list of items in a sub category
		public Dictionary<long, int> itemIndexReference;

		/// <summary>
		/// Starts empty and is set by MModel.SetupAudioPaths when the audio data has an entry for
		/// this category.
		/// </summary>
		public string audioId = string.Empty;

		public MCategory(GetInfoNewItem[] newItemsPayload)
		{
			this.items = new List<MSubCategoryItem>();
			this.itemIndexReference = new Dictionary<long, int>();

			// get all the new items associated with this location
			for (int i = 0; i < newItemsPayload.Length; i++)
			{
				GetInfoNewItem newItem = newItemsPayload[i];
				MSubCategoryItem item = new MSubCategoryItem(newItem);
				this.items.Add(item);
				int index = this.items.Count - 1;
				// Add throws if two new items share a memberItemId.
				this.itemIndexReference.Add(item.memberItemId, index);
			}
		}

		public MCategory(GetInfoCategory categoryPayload)
		{
			this.categoryType = MModel.CategoryTypeToEnum(categoryPayload.m_category);
			this.subCategories = new List<MSubCategory>();
			this.subCategoryIndexReference = new Dictionary<string, int>();

			// loop thru all the sub categories in the category
			for (int i = 0; i < categoryPayload.m_subCategories.Length; i++)
			{
				GetInfoSubCategory payloadSubCategory = categoryPayload.m_subCategories[i];
				MSubCategory subCategory = new MSubCategory(payloadSubCategory);
				this.subCategories.Add(subCategory);
				int index = this.subCategories.Count - 1;
				// Keyed by the payload's m_type, which DataAppend uses to find the subcategory
				// again; a repeated type throws.
				this.subCategoryIndexReference.Add(subCategory.name, index);
			}
		}

		/// <summary>
		/// Keeps the list length fixed: with items [A,B,C] and payload [X,Y], Y and then X are
		/// inserted at the front giving [X,Y,A,B,C], the last two are removed giving [X,Y,A], and
		/// the remaining entries are re-indexed as X=0, Y=1, A=2.
		/// </summary>
		public void PrependItems(GetInfoNewItem[] newItemsPayload)
		{
			for (int i = newItemsPayload.Length - 1; i >= 0; i--)
			{
				MSubCategoryItem item = new MSubCategoryItem(newItemsPayload[i]);
				this.items.Insert(0, item);
				this.itemIndexReference.Add(item.memberItemId, 0);
			}
			// remove tail
			this.items.RemoveRange(this.items.Count - newItemsPayload.Length, newItemsPayload.Length);

			// update index reference
			for (int i = 0; i < this.items.Count; i++)
			{
				MSubCategoryItem item = this.items[i];
				this.itemIndexReference[item.memberItemId] = i;
			}
		}

		public void DataAppend(GetInfoCategory payload)
		{
			for (int i = 0; i < payload.m_subCategories.Length; i++)
			{
				GetInfoSubCategory payloadSubCategory = payload.m_subCategories[i];
				string key = payloadSubCategory.m_type;
				// Throws KeyNotFoundException if the payload names a subcategory this category was
				// not built with.
				int index = this.subCategoryIndexReference[key];
				MSubCategory subCategory = this.subCategories[index];
				subCategory.DataAppend(payloadSubCategory);
			}
		}
	}
}
