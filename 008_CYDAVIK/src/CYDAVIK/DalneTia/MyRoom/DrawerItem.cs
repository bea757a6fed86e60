/*
 * Shows one owned item in the drawer: its name, a downloaded picture, and dimming while the item
 * is in use. Binding stores the ids and the audio path, then the collapse state decides whether to
 * load. An expanded cell with no image path asks the image manager for the picture at the CDN root
 * plus the item's image path, while a collapsed cell loads nothing. Clearing, refreshing and
 * reloading hand the same URL and the ImageReceived delegate back to the manager, which drops this
 * cell's interest. A picture that arrives is applied only while the cell is active.
 */
using CYDAVIK.DalneTia.MyRoom.Data;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class DrawerItem : DrawerItemCellView
	{
		public long memberItemId;
		public long sku;
		/// <summary>
		/// Empty means no picture is requested for the current binding; CollapseCell uses it to
		/// load once, and KillDownload uses it to know there is a request to withdraw.
		/// </summary>
		private string imagePath = string.Empty;
		public string audioPath;

		private const float DRAWER_LINE_INCREMENT = 15.0f;

		private const string ICON_TRANSFORM = "IconShadow";
		private const string SHADOW_TRANSFORM = "Shadow";
		private const string IMAGE_TRANSFORM = "Shadow/ItemImage";
		private const string SHELF_TRANSFORM = "ShelfImage";

		private Image image;
		private TMPro.TextMeshProUGUI nameTextMesh;

		private MSubCategoryItem categoryItem;

		public override void SetData(MDrawerItem drawerItem)
		{
			base.SetData(drawerItem);
			MSubCategoryItem item = this.Data as MSubCategoryItem;
			memberItemId = item.memberItemId;
			sku = item.sku;
			audioPath = MyRoomManager.Instance.model.ItemDetailsGet(sku).itemNameAudioPath;
			if(nameTextMesh == null)
			{
				nameTextMesh = transform.Find(SHELF_TRANSFORM).GetComponentInChildren<TMPro.TextMeshProUGUI>();
			}
			if(image == null)
			{
				image = transform.Find(IMAGE_TRANSFORM).GetComponent<Image>();
			}
			// Hidden until a texture is applied, so a reused view does not show the previous
			// item's picture.
			image.enabled = false;
			CollapseCell(this.Data.isCollapsed);
		}

		public override void Clear()
		{
			// Must run before imagePath is reset below, because the cancel URL is built from it.
			KillDownload();
			transform.Find(SHADOW_TRANSFORM).gameObject.SetActive(false);
			transform.Find(ICON_TRANSFORM).gameObject.SetActive(true);
			nameTextMesh.SetText(string.Empty);
			imagePath = string.Empty;
			audioPath = string.Empty;
			categoryItem = null;
			// -1 marks that no item is bound.
			memberItemId = -1;
			sku = -1;
			base.Clear();
		}

		public override void RefreshCellView()
		{
			KillDownload();
			// Clearing the path makes CollapseCell request the picture again if the cell is
			// expanded.
			imagePath = string.Empty;
			CollapseCell(this.Data.isCollapsed);
			CheckItemInUse();
		}

		protected override void CollapseCell(bool isCollapsed)
		{
			// Only an expanded cell without a requested picture loads, so collapsing and expanding
			// again does not download a second time.
			if(isCollapsed == false
			   && string.IsNullOrEmpty(imagePath))
			{
				MSubCategoryItem item = this.Data as MSubCategoryItem;
				Load(item);
			}
			base.CollapseCell(isCollapsed);
		}

		private void Load(MSubCategoryItem categoryItem)
		{
			KillDownload();
			this.categoryItem = categoryItem;
			MItemDetails details = MyRoomManager.Instance.model.ItemDetailsGet(this.categoryItem.sku);
			gameObject.name = "Item - " + details.name;
            nameTextMesh.SetText(details.name);

			string imagePath = details.itemImagePath;
			this.imagePath = imagePath;
			ImageRequest();
		}

		private void KillDownload()
		{
			if(string.IsNullOrEmpty(imagePath) == false)
			{
				// This is the same URL that ImageRequest builds, so the manager finds the same
				// cache entry; passing ImageReceived removes only this cell's callback.
				string url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + imagePath;
				MyRoomManager.Instance.imageManager.ImageDrawerLoadCancel(url, ImageReceived);
			}
		}

		private void ImageReceived(Texture2D assetLoaded)
        {
			// A cell that was cleared or scrolled away while the download ran ignores the texture.
			if(this.active)
			{
				ImageSet(assetLoaded);
				transform.Find(SHADOW_TRANSFORM).gameObject.SetActive(true);
				transform.Find(ICON_TRANSFORM).gameObject.SetActive(false);
			}
		}

		public void ImageRequest()
		{
			string path = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + imagePath;
			bool readable = false;
			// If the texture is already cached, the manager calls ImageReceived before this call
			// returns.
			MyRoomManager.Instance.imageManager.LoadImageDrawer(path, readable, ImageReceived);
		}

		public void ImageSet(Sprite sprite)
		{
			image.enabled = true;
			image.sprite = sprite;
			image.preserveAspect = true;
			CheckItemInUse();
		}

		public  void ImageSet(Texture2D texture)
		{
			Rect rect = new Rect(0, 0, texture.width, texture.height);
			// The sprite covers the whole texture; for example, a 256×128 texture gives Rect(0, 0,
			// 256, 128).
			Sprite sprite = Sprite.Create(texture, rect, Constants.ITEM_PIVOT, Constants.PIXELS_PER_UNIT);
			ImageSet(sprite);
		}

		public void CheckItemInUse()
		{
			bool isItemInUse = MyRoomManager.Instance.model.ItemInUse(memberItemId);
			Color color = image.color;
			if(isItemInUse)
			{
				// Only the alpha changes, and the tint's colour channels are kept.
				color.a = 0.3f;
			}
			else
			{
				color.a = 1.0f;
			}
			image.color = color;
		}

		public void PlayNameAudio()
		{
			SoundConfigParamObject soundConfig = new SoundConfigParamObject();
            soundConfig.m_isPlayOnLoad = false;
            soundConfig.m_isPlayOnAwake = false;
            soundConfig.m_destroyAfterPlaying = false;
			// Unlike the image URL, this one puts a "/" between the CDN root and audioPath.
			soundConfig.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + "/" + this.audioPath;
			UnityAudioPlayerController.instance.PlaySound(soundConfig);
		}
	}
}
