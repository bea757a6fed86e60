/*
 * Shows one fixed room image on the GameObject's Image. The image comes either from an asset
 * bundle, cropped to the configured sprite rect, or from a plain image fetched by CDN path. Load
 * registers this layer as loading with its location, and every completion or failure callback
 * unregisters it, so the location can count outstanding layers. Add and Change both pass through
 * LayerUpdate, which picks the source. Setup caches the Image and calls Unload, so it must run
 * before the image is used. Unload cancels pending loads with the same callbacks, clears the image
 * and releases any held asset.
 */
using UnityEngine;
using UnityEngine.UI;
using WebServicesWrapper = CYDAVIK.WebServices.V1.WebServicesWrapper;
using ServicesWrapperBase = CYDAVIK.WebServices.V1.ServicesWrapperBase;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class LayerStationary : LayerBase
    {
        private Image image;

        /// <summary>
        /// Set only when a bundle load completes. While it is set, ImageSet crops the texture and
        /// Unload releases the asset.
        /// </summary>
        private AssetData assetData;

        /// <summary>
        /// Refreshed on every LayerUpdate, even when the plain image path is chosen, so that Unload
        /// can cancel a bundle load for this sku.
        /// </summary>
        private Data.MBundleInfo bundleInfo;
        /// <summary>
        /// Set only on the plain image path; Unload rebuilds the image URL from it to cancel the
        /// request.
        /// </summary>
        private Data.MItemDetails itemData;

        //--------------------------------------
        // LOAD REMOTE ASSET BUNDLE
        //--------------------------------------

        public void AssetLoad(long sku)
        {
            bundleInfo = MyRoomManager.Instance.model.BundleInfoGet(sku);
            // The log line reads parent.parent, so this layer needs a grandparent transform, and
            // bundleInfo.room.manifest must be present.
            Debug.Log("LayerStationary " + this.transform.parent.parent.gameObject.name + " - " + this.gameObject.name + " AssetLoad = " + bundleInfo.room.manifest.Url + " " + Time.time);

            // On low-memory devices this layer is passed to LoadTemp as owner; the same owner is
            // later passed to UnloadTempAsset.
            if (MyRoomManager.Instance.IsLowMemDevice())
            {
                MyRoomManager.Instance.assetManager.LoadTemp(sku, this, bundleInfo.room.manifest, AssetLoadComplete, AssetLoadFail);
            }
            else
            {
                MyRoomManager.Instance.assetManager.Load(sku, bundleInfo.room.manifest, AssetLoadComplete, AssetLoadFail);
            }
        }

        public void AssetLoadComplete(AssetData assetData)
        {
            Debug.Log("AssetLoadComplete " + this.transform.parent.parent.gameObject.name + " - " + this.gameObject.name + " " + assetData.bundleManifest.Url + " " + Time.time);
            AssetSet(assetData);
            LoadComplete();
        }

        public void AssetLoadFail(AssetData assetData)
        {
            Debug.LogError("ASSET LOAD FAILED on " + this.gameObject.name + " - " + assetData.bundleManifest.Url);
            // A failure still unregisters, so the location is not left waiting; the previous image
            // stays as it was.
            location.LoadingUnregister(this);
        }

        //--------------------------------------
        // SET ASSETS
        //--------------------------------------

        public void AssetSet(AssetData passedAssetData)
        {
            // assetData is stored before ImageSet runs so that its crop rect applies to this
            // texture.
            assetData = passedAssetData;
            image.enabled = true;
            ImageSet(assetData.texture);
        }

        //--------------------------------------
        // LOAD REMOTE IMAGE
        //--------------------------------------

        public void ImageLoad(string image_path)
        {
            Debug.Log("LayerStationary ImageLoad = " + image_path + " " + Time.time);

            bool isTemporary = false;

            // The URL is the CDN root domain joined directly to the relative path. Unload builds
            // the same string to cancel, so both expressions must stay identical.
            string image_url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + image_path;
            MyRoomManager.Instance.imageManager.LoadImageRoom(image_url, isTemporary, ImageLoadComplete, ImageLoadFail);
        }

        public void ImageLoadComplete(Texture2D texture)
        {
            ImageSet(texture);
            LoadComplete();
        }

        public void ImageLoadFail()
        {
            Debug.LogError("IMAGE LOAD FAILED on " + this.gameObject.name);
            location.LoadingUnregister(this);
        }

        //--------------------------------------
        // SET IMAGE
        //--------------------------------------

        public void ImageSet(Sprite sprite)
        {
            image.enabled = true;
            image.sprite = sprite;
        }

        public void ImageSet(Texture2D texture)
        {
            image.enabled = true;

            Rect rect = new Rect(0, 0, texture.width, texture.height);

            // With assetData present, only the configured sub-rect of the texture is used.
            // Otherwise the whole texture is used. The plain image path clears assetData before
            // loading, so a later plain image is not cropped.
            if (assetData != null)
            {
                rect = new Rect(
                    assetData.config.spriteRect.x,
                    assetData.config.spriteRect.y,
                    assetData.config.spriteRect.width,
                    assetData.config.spriteRect.height
                );
            }

            // Pivot and pixels-per-unit come from shared constants, so every layer sprite uses the
            // same scale.
            Sprite sprite = Sprite.Create(texture, rect, Data.Constants.IMAGE_PIVOT, Data.Constants.PIXELS_PER_UNIT);

            ImageSet(sprite);
        }

        public Sprite ImageGetSprite()
        {
            // image is null when Setup found no Image component.
            if(image != null)
            {
                return image.sprite;
            }

            return null;
        }
        //--------------------------------------
        // LOAD: WRAPPERS
        //--------------------------------------

        public void Load(long item_id, long room_id, bool canUseAssetBundle = false)
        {
            // Registering before Add means that even a load finishing during Add unregisters after
            // it was registered. Add or Change called on their own skip this step, but their
            // callbacks still unregister.
            location.LoadingRegister(this);

            // The item id is first resolved to its store entry to get the sku that the loaders
            // use.
            Data.MItem itemStore = MyRoomManager.Instance.model.ItemGet(item_id);
            Add(itemStore.sku, canUseAssetBundle);
        }

        //--------------------------------------
        // COMPLETE
        //--------------------------------------

        private void LoadComplete()
        {
            location.LoadingUnregister(this);
        }

        //--------------------------------------
        // UPDATE
        //--------------------------------------

        public void Add(long sku, bool canUseAssetBundle = false)
        {
            LayerUpdate(sku, canUseAssetBundle);
        }

        public void Change(long sku, bool canUseAssetBundle = false)
        {
            LayerUpdate(sku, canUseAssetBundle);
        }

        private void LayerUpdate(long sku, bool canUseAssetBundle = false)
        {
            bundleInfo = MyRoomManager.Instance.model.BundleInfoGet(sku);

            // The bundle is used only when canUseAssetBundle is true, bundleInfo exists and
            // bundleInfo.mask is non-null. Example: with canUseAssetBundle true but no mask, the
            // plain image path is taken.
            bool useAssetBundle = true;

            if(canUseAssetBundle)
            {
                if(bundleInfo != null)
                {
                    if(bundleInfo.mask != null)
                    {
                        useAssetBundle = true;
                    }
                    else
                    {
                        useAssetBundle = false;
                    }
                }
                else
                {
                    useAssetBundle = false;
                }
            }
            else
            {
                useAssetBundle = false;
            }

            if (useAssetBundle)
            {
                AssetLoad(sku);
            }
            else
            {
                if (assetData != null)
                {
                    // Switching to a plain image releases this layer's hold on any previously
                    // loaded bundle asset first.
                    MyRoomManager.Instance.assetManager.UnloadTempAsset(assetData.sku, this, assetData.bundleManifest);
                }
                assetData = null;

                itemData = MyRoomManager.Instance.model.ItemDetailsGet(sku);
                string image_path = itemData.itemRoomImagePath;
                ImageLoad(image_path);
            }
        }

        //--------------------------------------
        // REMOVE
        //--------------------------------------

        public void CleanUp()
        {
            Unload();
        }

        public void Unload()
        {
            if (bundleInfo != null)
            {
                // The cancel call passes the same callback delegates as the load, so the manager
                // can match them. It runs whether or not a load is still pending.
                MyRoomManager.Instance.assetManager.AssetLoadCancel(bundleInfo.room.manifest, AssetLoadComplete, AssetLoadFail);
            }
            bundleInfo = null;

            if (itemData != null)
            {
                string image_url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + itemData.itemRoomImagePath;
                MyRoomManager.Instance.imageManager.ImageRoomLoadCancel(image_url, ImageLoadComplete, ImageLoadFail);
            }
            itemData = null;

            // image may be null if Setup found none, so it is checked before clearing.
            if (image != null)
            {
                image.sprite = null;
                image.enabled = false;
            }

            if (assetData != null)
            {
                // The temporary asset is released last, after the sprite that used its texture has
                // been cleared.
                MyRoomManager.Instance.assetManager.UnloadTempAsset(assetData.sku, this, assetData.bundleManifest);
            }
            assetData = null;
        }

        //--------------------------------------
        // SETUP
        //--------------------------------------

        public void Setup()
        {
            image = gameObject.GetComponent<Image>();

            if (image == null)
            {
                // Setup logs and carries on without an Image; Unload and ImageGetSprite tolerate
                // that, but ImageSet would not.
                Debug.LogError("No Image Component Found on " + gameObject.name + " " + Time.time);
            }

            // Unload leaves the layer empty and its Image disabled, ready for a fresh load.
            Unload();
        }
    }
}
