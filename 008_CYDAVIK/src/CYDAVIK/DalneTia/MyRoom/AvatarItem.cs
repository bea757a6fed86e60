/*
 * Copies an item payload's id and both image paths, and keeps the rank that Avatar.Items passes in
 * with them.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class AvatarItem
	{
		public long itemId;
		public string itemImagePath;
		public string itemRoomImagePath;
		public int order;

		public AvatarItem()
		{
		}

		public AvatarItem(GetInfoAvatarItem payload, int order)
		{
			itemId = payload.m_itemId;
			itemImagePath = payload.m_itemImagePath;
			itemRoomImagePath = payload.m_itemRoomImagePath;
			this.order = order;
		}
	}
}
