/*
 * A drawer entry holding no item, with flags for being unavailable and being last.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;

namespace CYDAVIK.DalneTia.MyRoom.Data
{
	public class MSubCategoryEmptyItem : MDrawerItem
	{
		public bool notAvailable;
		public bool isLast;
		public MSubCategoryEmptyItem()
		{

		}

		public MSubCategoryEmptyItem(bool notAvailable)
		{
			this.notAvailable = notAvailable;
		}
	}
}
