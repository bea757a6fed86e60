/*
 * A draggable room item drawn as a UI Image whose picture comes either from an asset bundle
 * (AssetLoad) or from a CDN image (ImageLoad). Both paths build a sprite, size the rect from the
 * parent's width ratio, and end the Location registration made in Load through LoadingUnregister.
 * Setup must run first to add the Image, material, anchors and drag listeners, then LocationSet
 * before Load. InputManager holds the single item being dragged and its pointer id, and the
 * release, drag-start, drag and drag-end handlers ignore events for any other item or pointer.
 * Positions move between anchor space and API space, which is LOCATION_WIDTH units wide with y
 * flipped, and a dropped item is clamped inside the location.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.MyRoom.Data;
using CYDAVIK.WebServices.V1;
using MovementEffects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Constants = CYDAVIK.DalneTia.MyRoom.Data.Constants;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class RoomObjectMoveable : BaseDragBehaviour
    {
        // Fields
        protected const string MATERIAL_ITEM = "MATERIAL_ITEM";
        protected const string SHADER_ITEM = "VertexColor/MyRoomForeground";
        /// <summary>
        /// Items at or below this screen size in either dimension keep a rectangular hit area, as
        /// WaitThenSetAlphaThreshold shows.
        /// </summary>
        protected const float MIN_BOUNDS_PIXEL_SIZE = 70;

        /// <summary>
        /// Sent as the z value of GetConvertedCoordinates, next to the API x and y.
        /// </summary>
        public float zIndex = 0;
        protected LayerMoveable layer;
        protected Image image;
        protected RectTransform rectTransform;
        /// <summary>
        /// Set in Load. RatioWidth reads its width, so Load must run before any conversion or
        /// ImageSet.
        /// </summary>
        protected RectTransform parentRectTransform;

        public long roomId { get; protected set; }

        protected Location location;
        /// <summary>
        /// True between drag start and drag end. EventRelease uses it to tell a tap, which it
        /// releases itself, from a drag, which EventDragEnd releases.
        /// </summary>
        protected bool isBeingDragged = false;
        /// <summary>
        /// When set, ImageSet recenters the item through ForceRecenter once its size is known.
        /// </summary>
        public bool recenterAfterLoad = false;
        public AssetData assetData;
        protected MItemDetails itemData;
        protected MBundleInfo bundleInfo;

        // Public Methods
        public void AssetLoad(long sku)
        {
            Debug.Log("RoomObjectMoveable AssetLoad = " + sku  + " " + Time.time);
            // The bundle info is kept so Unload can pass the same manifest to AssetLoadCancel if
            // the load is still pending.
            bundleInfo = MyRoomManager.Instance.model.BundleInfoGet(sku);
            MyRoomManager.Instance.assetManager.Load(sku, bundleInfo.room.manifest, AssetLoadComplete, AssetLoadFail);
        }

        public void AssetLoadComplete(AssetData assetData)
        {
            // The asset is applied before LoadComplete, so the Location registration ends only
            // after the image and scale are set.
            AssetSet(assetData);
            LoadComplete();
        }

        public void AssetLoadFail(AssetData assetData)
        {
            Debug.LogError("ASSET LOAD FAILED on " + gameObject.name + " - " + assetData.bundleManifest.Url);
            // Failure unregisters too, the same as LoadComplete, so both outcomes end the
            // registration made in Load.
            location.LoadingUnregister(this);
        }

        public void AssetSet(AssetData passedAssetData)
        {
            assetData = passedAssetData;
            image.enabled = true;
            ImageSet(assetData.texture);
            // The scale is the inverse of the configured scale on each axis: a config scale of 2
            // gives a local scale of 0.5, so a texture authored at twice the size appears at half
            // scale.
            transform.localScale = new Vector3(1 / assetData.config.scale.x, 1 / assetData.config.scale.y, 1);
        }

        public virtual void ImageLoad(string imagePath)
        {
            bool cacheImage = true; // Cache the MyRoom room image

            // Kept hidden until ImageSetDone enables it again, one frame after the sprite and size
            // are applied.
            image.enabled = false;
            // The full URL is the CDN content root plus the relative path. Unload rebuilds the
            // same string to cancel the request, so the two must match.
            string imagePathComplete = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + imagePath;
            MyRoomManager.Instance.imageManager.LoadImageRoom(imagePathComplete, cacheImage, ImageLoadComplete, ImageLoadFail);
        }

        public virtual void ImageLoadComplete(Texture2D texture)
        {
            ImageSet(texture);
            LoadComplete();
        }

        public virtual void ImageLoadFail()
        {
            Debug.LogError("IMAGE LOAD FAILED on " + gameObject.name);
            location.LoadingUnregister(this);
        }

        /// <summary>
        /// Started from ImageSet(Sprite). Waiting a frame lets the layout apply the new size before
        /// GetItemScreenRect measures it. With a threshold of 0.1, pointer hits count only where
        /// the sprite's alpha is at least 0.1. An item 60 by 200 pixels on screen fails the width
        /// test and keeps its full rectangle as the hit area.
        /// </summary>
        protected virtual IEnumerator<float> WaitThenSetAlphaThreshold() {
            // Wait one frame to update rectTransform
            yield return 0;

            // Get the screen size of item
            Rect itemScreenRect = GetItemScreenRect();

            // Don't clip if it's too small
            if (itemScreenRect.width > MIN_BOUNDS_PIXEL_SIZE && itemScreenRect.height > MIN_BOUNDS_PIXEL_SIZE) {
                // Create an irregular shaped touch box
                image.alphaHitTestMinimumThreshold = 0.1f;
            }
        }

        /// <summary>
        /// preserveAspect keeps the picture's proportions inside whatever rect size is set, and the
        /// hit-area check is scheduled for the next frame.
        /// </summary>
        protected virtual void ImageSet(Sprite sprite)
        {
            image.sprite = sprite;
            image.preserveAspect = true;

            Timing.RunCoroutine(WaitThenSetAlphaThreshold());
        }

        public virtual void ImageSet(Texture2D texture)
        {
            // Defaults to the whole texture. Bundle assets use the sprite rect from their config
            // instead.
            Rect spriteRect = new Rect(0, 0, texture.width, texture.height);
            if (assetData != null) {
                spriteRect = new Rect(
                    (float)assetData.config.spriteRect.x,
                    (float)assetData.config.spriteRect.y,
                    (float)assetData.config.spriteRect.width,
                    (float)assetData.config.spriteRect.height
                );
            }
            Sprite sprite = Sprite.Create(texture, spriteRect, Constants.ITEM_PIVOT, Constants.PIXELS_PER_UNIT, 0);
            ImageSet(sprite);
            // Both sides are scaled by the width ratio, so the aspect stays intact. For a 512 by
            // 256 sprite and a parent half as wide as LOCATION_WIDTH, the ratio is 0.5 and
            // sizeDelta becomes 256 by 128.
            spriteRect.width *= RatioWidth();
            spriteRect.height *= RatioWidth();
            Vector2 rectSize = new Vector2(spriteRect.width, spriteRect.height);
            rectTransform.sizeDelta = rectSize;

            // Recentering comes after sizeDelta is set. Because it goes through SetDragPosition,
            // it moves the item only if InputManager holds this item as the current drag item.
            if (recenterAfterLoad) {
                ForceRecenter();
            }
            Timing.RunCoroutine(ImageSetDone());
        }

        /// <summary>
        /// Enables the image one frame later, so it appears with its new sprite and size already
        /// laid out.
        /// </summary>
        public virtual IEnumerator<float> ImageSetDone() {
            yield return 0;
            // Image can be destroyed after load
            if (image != null) {
                image.enabled = true;
            }
        }

        public virtual void Load(long roomId, LayerMoveable layer)
        {
            // LoadComplete or either load-fail handler undoes this registration, and LocationSet
            // must have supplied location before this call.
            location.LoadingRegister(this);
            this.layer = layer;
            this.roomId = roomId;
            // The parent's rect is captured here, so the item must already sit under the parent it
            // will be shown in.
            parentRectTransform = gameObject.transform.parent.gameObject.GetComponent<RectTransform>();
        }

        public virtual void ForceRecenter() {
            // Size is the texture's pixel size times lossyScale.x and the width ratio, using the
            // same factor for both axes. The offset then shifts the world position left by half
            // that width and up by the full height. For a 200 by 100 texture with a combined
            // factor of 0.01, the shift is (-1, +1).
            Vector2 size = new Vector2(image.mainTexture.width, image.mainTexture.height) * rectTransform.lossyScale.x * RatioWidth();
            offset = new Vector2(-size.x / 2,+ size.y);
            SetDragPosition(transform.position + offset);
        }

        protected virtual void LoadComplete()
        {
            location.LoadingUnregister(this);
        }

        public virtual void LocationSet(Location location)
        {
            this.location = location;
        }

        // Will be called when going to different screen.
        public virtual void CleanUp()
        {
            Unload();
        }

        public virtual void Unload()
        {
            // The null checks allow Unload on an item that never started an asset load. The cancel
            // call gets the same manifest and callbacks that AssetLoad passed to Load.
            if (bundleInfo != null && bundleInfo.room != null)
            {
                MyRoomManager.Instance.assetManager.AssetLoadCancel(bundleInfo.room.manifest, AssetLoadComplete, AssetLoadFail);
            }

            bundleInfo = null;

            if (itemData != null)
            {
                // Builds the URL the same way ImageLoad does, so the cancel call receives the same
                // complete path.
                string imagePathComplete = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + itemData.itemRoomImagePath;
                MyRoomManager.Instance.imageManager.ImageRoomLoadCancel(imagePathComplete, ImageLoadComplete, ImageLoadFail);
            }
            itemData = null;

            // Transform and sprite return to defaults, undoing the inverse scale from AssetSet and
            // any move.
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            image.sprite = null;
            // After this, RatioWidth and every conversion need Load to run again.
            parentRectTransform = null;
            assetData = null;
        }

        /// <summary>
        /// Must run once before anything uses image or rectTransform. Running it again would
        /// subscribe the handlers a second time, because each += adds another listener.
        /// </summary>
        public virtual void Setup()
        {
            // Get Image
            image = gameObject.AddComponent<Image>();
            // Stays hidden until a picture has been applied.
            image.enabled = false;

            // Create Material
            image.material = MyRoomManager.Instance.materialManager.MaterialGet(MATERIAL_ITEM, SHADER_ITEM);
           
            // Get Reference to rectTransform
            rectTransform = GetComponent<RectTransform>();
            // The anchors and pivot come from shared constants, so every item measures
            // anchoredPosition from the same reference that the API conversions assume.
            rectTransform.anchorMin = Constants.ITEM_ANCHOR_MIN;
            rectTransform.anchorMax = Constants.ITEM_ANCHOR_MAX;
            rectTransform.pivot = Constants.ITEM_PIVOT;

            // Add listeners
            OnPress += EventPress;
            OnDragStart += EventDragStart;
            OnDragged += EventDrag;
            OnDragEnd += EventDragEnd;
            OnRelease += EventRelease;
        }

        public virtual void SetPositionFromAnchor(Vector3 positionAnchor)
        {
            rectTransform.anchoredPosition = positionAnchor;
        }

        public virtual void SetPositionFromWorld(Vector3 position_world)
        {
            transform.position = position_world;
        }

        public virtual Vector3 GetConvertedCoordinates()
        {
            // The saved form of the position: API x and y taken from the current anchored
            // position, with zIndex as z.
            Vector2 convertedPosition = ConvertPositionAnchorToApi(rectTransform.anchoredPosition);
            return new Vector3(convertedPosition.x, convertedPosition.y, zIndex);
        }

        public virtual Rect GetItemScreenRect()
        {
            Rect rect = new Rect(); // default to zero size

            // Make sure we are not in shutdown mode
            if (MyRoomManager.Instance != null &&
                rectTransform != null)
            {
                // Get Game Canvas
                Canvas canvas = MyRoomManager.Instance.canvas;

                // Calculate screen position from rect
                rect = rectTransform.RectFromScreen(canvas);
            }

            return rect;
        }

        /// <summary>
        /// Runs after a drag ends. The bounds are in API units: the item's texture size times its
        /// local scale is subtracted from LOCATION_WIDTH and LOCATION_HEIGHT, so the position plus
        /// the scaled size stays inside the location. For a 400 pixel wide texture at local scale
        /// 0.5, x may range from 0 to LOCATION_WIDTH minus 200.
        /// </summary>
        protected virtual void PlacementCheck()
        {
            // Convert to API Coordinates
            Vector3 position = rectTransform.anchoredPosition;
            Vector3 positionApi = ConvertPositionAnchorToApi(position);

            // Define Bounds
            Vector2 boundsMin = new Vector2(0, 0);
            Vector2 boundsMax = new Vector2(
                Constants.LOCATION_WIDTH - (image.sprite.texture.width * transform.localScale.x), 
                Constants.LOCATION_HEIGHT - (image.sprite.texture.height * transform.localScale.y)
            );

            // Clamp Position to Bounds
            Vector3 positionClamped = Vector3.zero;
            positionClamped.x = Mathf.Clamp(positionApi.x, boundsMin.x, boundsMax.x);
            positionClamped.y = Mathf.Clamp(positionApi.y, boundsMin.y, boundsMax.y);

            // Convert back to Anchor Coordinates
            Vector3 positionAnchor = ConvertPositionApiToAnchor(positionClamped);

            // Writes directly to anchoredPosition, so it does not depend on this item still being
            // InputManager's drag item.
            SetPositionFromAnchor(positionAnchor);
        }

        /// <summary>
        /// API y runs opposite to anchor y, hence the negation. Scaling by RatioWidth turns API
        /// units into parent pixels. With a ratio of 0.5, API (100, 40) maps to anchor (50, -20)
        /// before the trim offset is added.
        /// </summary>
        public virtual Vector2 ConvertPositionApiToAnchor(Vector2 positionApi)
        {
            Vector2 positionAnchor = Vector2.zero;
            positionAnchor.x = positionApi.x * RatioWidth();
            positionAnchor.y = -1 * positionApi.y * RatioWidth();

            // A bundle asset's trim offset is applied in anchor pixels after scaling, not in API
            // units.
            if (assetData != null)
            {
                //  original offset for center reference
                positionAnchor.x += assetData.config.trimOffset.x;
                positionAnchor.y += assetData.config.trimOffset.y;
            }

            return positionAnchor;
        }

        public virtual Vector2 ConvertPositionAnchorToApi(Vector2 positionAnchor)
        {
            Vector2 positionApi = Vector2.zero;
            // This is the inverse of ConvertPositionApiToAnchor. The trim offset added there is
            // removed here before scaling, so a round trip through both keeps the position.
            if (assetData != null)
            {
                positionAnchor.x -= assetData.config.trimOffset.x;
                positionAnchor.y -= assetData.config.trimOffset.y;
            }
            // Dividing by the ratio undoes the scaling: anchor (50, -20) at a ratio of 0.5 gives
            // API (100, 40).
            positionApi.x = positionAnchor.x / RatioWidth();
            positionApi.y = -1 * positionAnchor.y / RatioWidth();

            return positionApi;
        }

        /// <summary>
        /// Parent pixels per API unit. A parent half as wide as LOCATION_WIDTH gives 0.5. Every
        /// conversion and the image size depend on this value.
        /// </summary>
        public virtual float RatioWidth()
        {
            return parentRectTransform.rect.width / Constants.LOCATION_WIDTH;
        }
        
        // Overridden method from BaseDragBehaviour
        protected override void SetDragPosition(Vector3 position_world)
        {
            // If we are not the dragging item, do nothing
            if (InputManager.Instance.ItemDragGet() != this)
            {
                return;
            }

            UpdateDragPosition(position_world);
        }
        
        /// <summary>
        /// Converts from world to screen and back, so the clamp can work in pixels against
        /// Screen.width and Screen.height.
        /// </summary>
        protected virtual void UpdateDragPosition(Vector3 positionWorld) {
            // Convert to screen position
            Vector3 positionScreen = Camera.main.WorldToScreenPoint(positionWorld);

            // Clamp to Screen
            Vector3 positionScreenClamped = ScreenPositionClamp(positionScreen);

            // Convert Back to World
            Vector3 positionClamped = Camera.main.ScreenToWorldPoint(positionScreenClamped);

            // Set Position
            SetPositionFromWorld(positionClamped);
        }

        /// <summary>
        /// x may range from 0 to the screen width minus the item width, and y from the item height
        /// up to the screen height. These bounds keep the item on screen when the position marks
        /// its left and top edges. A 200 by 100 item on a 1080 by 1920 screen gives x in 0 to 880
        /// and y in 100 to 1920.
        /// </summary>
        protected virtual Vector3 ScreenPositionClamp(Vector3 positionScreen)
        {
            // Get the screen size of item
            Rect itemScreenRect = GetItemScreenRect();

            // Define bounds
            Vector2 boundsMin = new Vector2(0, itemScreenRect.height);
            Vector2 boundsMax = new Vector2(Screen.width - itemScreenRect.width, Screen.height);

            // Clamp To Screen Bounds
            Vector3 positionScreenClamped = Vector3.zero;
            positionScreenClamped.x = Mathf.Clamp(positionScreen.x, boundsMin.x, boundsMax.x);
            positionScreenClamped.y = Mathf.Clamp(positionScreen.y, boundsMin.y, boundsMax.y);

            return positionScreenClamped;
        }

        /// <summary>
        /// Returns true at the first other rect whose screen rect overlaps this item's. Null
        /// entries are skipped, and an empty list gives false. Both rects are measured against the
        /// manager's canvas.
        /// </summary>
        protected virtual bool IsOverlappingRectTransforms(params RectTransform[] otherRectTransforms)
        {
            bool isAnyOverlapping = false;

            // For each other rect transform
            for (int otherRectTransformsIndex = 0; otherRectTransformsIndex < otherRectTransforms.Length; otherRectTransformsIndex++)
            {
                RectTransform otherRectTransform = otherRectTransforms[otherRectTransformsIndex];

                // If we have no other rect transform, continue loop
                if (otherRectTransform == null)
                {
                    continue;
                }

                // Get rect of myself
                Rect rect = GetItemScreenRect();

                // Get rect of other rect transform
                Rect otherRect = otherRectTransform.RectFromScreen(MyRoomManager.Instance.canvas);

                // Check if overlapping
                if (rect.Overlaps(otherRect))
                {
                    isAnyOverlapping = true;
                    break;
                }
            }

            return isAnyOverlapping;
        }

        // Listener functions
        public virtual void EventPress(PointerEventData eventData)
        {
            if (!InputManager.Instance.CanItemBeDragged())
            {
                return;
            }

            // Reset here, so a press that never becomes a drag is treated as a tap by
            // EventRelease.
            isBeingDragged = false;

            InputManager.Instance.ItemDragSet(this, eventData.pointerId);
        }

        public virtual void EventRelease(PointerEventData eventData)
        {
            // Check if we are the dragging item and if that is the same touch that was pressed
            if (InputManager.Instance.ItemDragGet() != this ||
                InputManager.Instance.CurrentTouchIdGet() != eventData.pointerId)
            {
                return;
            }

            // Only release if not dragged
            if (!isBeingDragged)
            {
                // After a drag, EventDragEnd has already released the item, so this path covers a
                // press that never became a drag.
                InputManager.Instance.ItemDragRelease(this, eventData.pointerId);
            }
        }

        public virtual void EventDragStart(PointerEventData eventData)
        {
            // Check if we are the dragging item and if that is the same touch that was pressed
            if (InputManager.Instance.ItemDragGet() != this ||
                InputManager.Instance.CurrentTouchIdGet() != eventData.pointerId)
            {
                return;
            }

            // Marks the press as a drag. MoveToFront runs here and ReturnToParent runs in
            // EventDragEnd, so the two bracket every accepted drag, and the layer is told the item
            // moved.
            isBeingDragged = true;
            ItemManager.Instance.MoveToFront(this);
            layer.ItemMoved(this);
        }

        public virtual void EventDragEnd(PointerEventData eventData)
        {
            // Check if we are the dragging item and if that is the same touch that was pressed
            if (InputManager.Instance.ItemDragGet() != this ||
                InputManager.Instance.CurrentTouchIdGet() != eventData.pointerId)
            {
                return;
            }

            isBeingDragged = false;

            ItemManager.Instance.ReturnToParent();
            InputManager.Instance.ItemDragRelease(this, eventData.pointerId);

            // Runs after the release because it writes through SetPositionFromAnchor rather than
            // the drag-item-guarded SetDragPosition, so the dropped position is still clamped into
            // the location.
            PlacementCheck();
        }

        public virtual void EventDrag(PointerEventData eventData)
        {
            // Check if we are the dragging item and if that is the same touch that was pressed
            if (InputManager.Instance.ItemDragGet() != this ||
                InputManager.Instance.CurrentTouchIdGet() != eventData.pointerId)
            {
                return;
            }
        }

        /// <summary>
        /// Runs on both gaining and losing focus. If a drag is still active, it calls the base
        /// OnEndDrag and OnPointerUp with the stored event data, so the drag is closed as if the
        /// pointer had been lifted.
        /// </summary>
        protected virtual void OnApplicationFocus(bool focusStatus)
        {
            if (dragEventData != null && dragEventData.dragging)
            {
                OnEndDrag(dragEventData);
                OnPointerUp(dragEventData);
            }
        }
    }
}
