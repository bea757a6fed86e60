/*
 * A masked image that sits behind a room item: Create runs Setup, which adds a hidden, non-raycast
 * Image with the background material and item anchors. Load takes the first animation image of the
 * sku's details and loads it from the CDN root through the image manager. The loaded texture
 * becomes a sprite, and RectTransformSet copies the parent's pivot and size so both line up.
 * Unload clears the image reference, so the object needs a new Setup before it can show anything
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CYDAVIK.DalneTia.MyRoom.Data;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class RoomItemBackground : MonoBehaviour
    {
        /// <summary>
        /// Null until Setup runs and again after Unload; ImageSet(Sprite) logs and returns while it
        /// is null.
        /// </summary>
        private Image image = null;
        private RectTransform rectTransform;
        /// <summary>
        /// When set, its sprite rect replaces the whole texture as the sprite's source rect.
        /// </summary>
        private AssetData assetData;

        private const string MATERIAL_ITEM_BACKGROUND = "MATERIAL_ITEM_BACKGROUND";
        private const string SHADER_ITEM_BACKGROUND = "VertexColor/MyRoomMask";

		public static RoomItemBackground Create()
        {
            GameObject gameObject = new GameObject("Item Background");
            RoomItemBackground roomItemBackground = gameObject.AddComponent<RoomItemBackground>();
            roomItemBackground.Setup();
            return roomItemBackground;
        }
		

#region Asset loader

        /// <summary>
        /// Requires bundle info with a mask entry for the sku, because the mask manifest is read
        /// without a null check.
        /// </summary>
        public void AssetLoad(long sku)
        {
            Debug.Log("RoomItemBackground AssetLoad = " + sku + " " + Time.time);
            MBundleInfo bundleInfo = MyRoomManager.Instance.model.BundleInfoGet(sku);
            MyRoomManager.Instance.assetManager.Load(sku, bundleInfo.mask.manifest, AssetLoadComplete, AssetLoadFail);
        }

        /// <summary>
        /// Stores the asset before building the sprite, then calls the LoadComplete hook.
        /// </summary>
        public void AssetLoadComplete(AssetData assetData)
        {
            AssetSet(assetData);
            LoadComplete();
        }

        public void AssetLoadFail(AssetData assetData)
        {
            Debug.LogError("ASSET LOAD FAILED on " + gameObject.name + " - " + assetData.bundleManifest.Url);
        }

        public void AssetSet(AssetData passedAssetData)
        {
            assetData = passedAssetData;
            image.enabled = true;
            ImageSet(assetData.texture);
        }

#endregion
		


#region Image loader

        /// <summary>
        /// The image stays hidden until a texture arrives; the full URL is the CDN content root
        /// followed by the relative path, and cache busting is requested.
        /// </summary>
        public virtual void ImageLoad(string imagePath)
        {
            bool isCacheBusted = true;

            image.enabled = false;

            string imagePathFull = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + imagePath;
            MyRoomManager.Instance.imageManager.LoadImageRoom(imagePathFull, isCacheBusted, ImageLoadComplete, ImageLoadFail);
        }

        public virtual void ImageLoadComplete (Texture2D texture)
        {
            ImageSet(texture);
            LoadComplete();
        }

        public virtual void ImageLoadFail()
        {
            Debug.LogError("IMAGE LOAD FAILED on " + gameObject.name);
        }

        /// <summary>
        /// preserveAspect keeps the sprite's proportions inside the rect copied from the item.
        /// </summary>
        public void ImageSet(Sprite sprite)
        {
            if (image == null)
            {
                NullReferenceException ex = new NullReferenceException("Null Reference Exception in RoomItemBackground:ImageSet(sprite). image is null.");
                Debug.LogException(ex);
                return;
            }

            image.enabled = true;
            image.sprite = sprite;
            image.preserveAspect = true;
        }

        public void ImageSet(Texture2D texture)
        {
            if (texture == null)
            {
                NullReferenceException ex = new NullReferenceException("Null Reference Exception in RoomItemBackground:ImageSet(texture). texture is null.");
                Debug.LogException(ex);
                return;
            }

            // Without asset data the whole texture is used, for example a 256x128 texture gives
            // Rect(0,0,256,128).
            Rect rect = new Rect(0, 0, texture.width, texture.height);
            if (assetData != null)
            {
                rect = new Rect((float)assetData.config.spriteRect.x, (float)assetData.config.spriteRect.y, (float)assetData.config.spriteRect.width, (float)assetData.config.spriteRect.height);
            }

            // Uses the same pivot and pixels-per-unit constants as items, with a tight mesh.
            Sprite sprite = Sprite.Create(texture, rect, Constants.ITEM_PIVOT, Constants.PIXELS_PER_UNIT, 0, SpriteMeshType.Tight);
            ImageSet(sprite);
        }

#endregion

        
        /// <summary>
        /// Requires item details for the sku whose animation data has at least one image; an empty
        /// images array throws when index 0 is read.
        /// </summary>
        public void Load (long sku)
        {
            MBundleInfo bundleInfo = MyRoomManager.Instance.model.BundleInfoGet(sku);
            bool isBundleLoading = true;
            if (bundleInfo != null)
            {
                if (bundleInfo.mask != null)
                {
                    isBundleLoading = true;
                }
                else
                {
                    isBundleLoading = false;
                }
            }
            else
            {
                isBundleLoading = false; 
            }
            
            isBundleLoading = false; // Bundles are not loaded yet at this point, so the images are used instead.
			if (isBundleLoading)
			{
				AssetLoad(sku);
			}
			else
			{
				MItemDetails itemDetails = MyRoomManager.Instance.model.ItemDetailsGet(sku);
				string imagePath = itemDetails.animationData.images[0];
				ImageLoad(imagePath);
			}
        }

        /// <summary>
        /// Empty hook that subclasses can override; it runs after either load path has set the
        /// image.
        /// </summary>
        protected virtual void LoadComplete()
        {
        }

        public void CleanUp()
        {
            Unload();
        }

        public void Unload()
        {
            // Clears the sprite before dropping the Image reference, so the component no longer
            // shows the texture.
            image.sprite = null;
            image = null;
            assetData = null;
        }

        /// <summary>
        /// Adding the Image also adds the RectTransform that Unity UI graphics need, which is why
        /// GetComponent below finds one.
        /// </summary>
        public void Setup ()
        {
            image = gameObject.AddComponent<Image>();
            image.enabled = false;
            image.raycastTarget = false;
            image.material = MyRoomManager.Instance.materialManager.MaterialGet(MATERIAL_ITEM_BACKGROUND, SHADER_ITEM_BACKGROUND);
			
            rectTransform = GetComponent<RectTransform>();
            rectTransform.anchorMin = Constants.ITEM_ANCHOR_MIN;
            rectTransform.anchorMax = Constants.ITEM_ANCHOR_MAX;
            rectTransform.pivot = Constants.ITEM_PIVOT;
        }

        /// <summary>
        /// Zero local position and unit scale put the background on the parent's pivot, and
        /// sizeDelta gives it the parent's size.
        /// </summary>
        public void RectTransformSet(RectTransform parentRectTransform)
        {
            rectTransform.pivot = parentRectTransform.pivot;
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            rectTransform.sizeDelta = parentRectTransform.sizeDelta;
        }
    }
}
