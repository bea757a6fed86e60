/*
 * Holds one avatar item's description and its downloaded texture, and fetches that texture through
 * an IAvatarWebService. DownloadItem stores both callbacks, then reports success right away when
 * there is no item or a texture is already loaded; otherwise it requests the image at the item's
 * itemImagePath. The web service's reply goes to the success or failure path, and each clears both
 * callbacks after firing so a later reply cannot fire them again. AvatarDefaults supplies the
 * image path, offset and pivot for the fallback pants and shirt items.
 */
using UnityEngine;
using CYDAVIK.Avatar.V1.Interface;

namespace CYDAVIK.Avatar.V1
{
	public class AvatarItemData {
		
		public AvatarItem avatarItem;

		public Texture2D texture;

		protected System.Action downloadSuccessCallback;
		
		protected System.Action downloadFailCalback;
		
		public AvatarItemData() {
			
		}
		
		/// <summary>
		/// A null source leaves every field at its default; otherwise the copy shares the same
		/// Texture2D reference and gets a new AvatarItem constructed from the source's item.
		/// </summary>
		public AvatarItemData(AvatarItemData tempData){
			if (tempData == null) {
				return;
			}
			
			texture = tempData.texture;
			avatarItem = tempData.avatarItem != null ? new AvatarItem(tempData.avatarItem) : null;
		}
		
		public void CleanUp() {
			// Copies made by the copy constructor hold the same texture, so destroying it here
			// affects them too.
			Object.DestroyImmediate (texture);
			avatarItem = null;
			texture = null;
			downloadSuccessCallback = null;
			downloadFailCalback = null;
		}
		
		public void DownloadItem(IAvatarWebService _webService, System.Action successCallback, System.Action failCallback = null) {
			downloadSuccessCallback = successCallback;
			downloadFailCalback = failCallback;
			if (avatarItem == null) {
				DownloadItemSkip();
				return;
			}
			
			if (texture == null) {
				string searchUrl = avatarItem.itemImagePath;
				_webService.GetTexture(searchUrl, DownloadItemReceived);
			}
			else {
				DownloadItemSkip();
			}
			
		}
		
		protected void DownloadItemSkip() {
			if (downloadSuccessCallback != null) {
								downloadSuccessCallback();
			}
			downloadFailCalback = null;
			downloadSuccessCallback = null;
		}
		
		protected void DownloadItemReceived(bool isSuccess, Texture2D assetLoaded, string url) {
			if (isSuccess) {
				System.Uri checkForExistence = new System.Uri(url);
				
				// Names the texture after the path part of the URL, without scheme, host or query.
				assetLoaded.name = checkForExistence.AbsolutePath;
				DownloadItemSuccess(assetLoaded);
			}else {
				Debug.LogError(" could not download image from " + url);
				DownloadItemFail();
			}
		}
		
		protected void DownloadItemFail() {
			if (downloadFailCalback != null) {
				downloadFailCalback();
			}
			downloadFailCalback = null;
			downloadSuccessCallback = null;
		}
		
		protected void DownloadItemSuccess(Texture2D texture) {
			SaveTexture(texture);
			if (downloadSuccessCallback != null) {
                downloadSuccessCallback();
            }
            downloadFailCalback = null;
            downloadSuccessCallback = null;
		}
		
		void SaveTexture(Texture2D newTexture) {
			texture = newTexture;
		}
		
	}
	
	public class AvatarDefaults {
		public static string PANTS_IMAGE_PATH = "/Items/92203/reg_shorts.store_s92203.png";
		public static Vector2 PANTS_OFFSET = new Vector2 (0, 0);
		public static Vector2 PANTS_PIVOT = new Vector2 (0, 0);
		
		public static string SHIRT_IMAGE_PATH = "/Items/93506/reg_crew_neck_shirt.store_s93506.png";
		public static Vector2 SHIRT_OFFSET = new Vector2 (0, 0);
		public static Vector2 SHIRT_PIVOT = new Vector2 (0, 0);
	}
}
