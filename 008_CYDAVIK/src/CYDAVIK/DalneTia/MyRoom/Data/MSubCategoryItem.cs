/*
 * A drawer entry naming one owned item by member item id and sku, built from either a new-item or
 * a subcategory payload item.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MSubCategoryItem : MDrawerItem
	{
		public long memberItemId;
		public long sku;

		public MSubCategoryItem()
		{

		}

		public MSubCategoryItem(GetInfoNewItem newItem)
		{
			this.memberItemId = newItem.m_memberItemId;
			this.sku = newItem.m_sku;
		}

		public MSubCategoryItem(GetInfoSubCategoryItem item)
		{

			this.memberItemId = item.m_memberItemId;
			this.sku = item.m_sku;
		}
	}
}
