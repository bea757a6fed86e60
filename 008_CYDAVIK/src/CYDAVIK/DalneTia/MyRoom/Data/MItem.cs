/*
 * Identifies one owned item instance by item id, member item id and sku, copied from a subcategory
 * payload item.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MItem
	{
		public long itemId;
		public long memberItemId;
		public long sku;
		
		public MItem(GetInfoSubCategoryItem subCategoryItem)
		{
			itemId = subCategoryItem.m_itemId;
			memberItemId = subCategoryItem.m_memberItemId;
			sku = subCategoryItem.m_sku;
		}

		public MItem()
		{

		}
	}
}
