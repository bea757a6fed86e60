/*
 * A draggable room object built from model data: Load reads the placement, item and details for an
 * item id, loads the room image, places it from the stored API coordinates and, for some items,
 * adds a background child sized to match. While it is dragged, EventDrag lights up the drawer when
 * the item is over it. EventDragEnd either puts the item back into the drawer, updating the layer,
 * the location, the drawer, audio, analytics and the pool, or pushes it off restricted UI, fits it
 * into the play area and saves the new position to the model and the web service. Create must run
 * before Load, because Setup prepares the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CYDAVIK.DalneTia.MyRoom.Data;
using CYDAVIK.DalneTia.MyRoom.Analytics;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.DalneTia.MyRoom
{
    /// <summary>
    /// Extends the shared moveable room object with item identity, a drawer-drop path and
    /// horizontal push-back from restricted UI rectangles.
    /// </summary>
    public class RoomItem : RoomObjectMoveable
    {
        #region Variables
        private const string SOUND_ITEM_REMOVE = "my_room_sfx_item_removal";
        private const string SOUND_ITEM_ADD = "my_room_sfx_item_placement";
		
        /// <summary>
        /// Optional child drawn behind the item; null unless the item's details ask for a
        /// background.
        /// </summary>
        private RoomItemBackground background;
        /// <summary>
        /// When true, the next drag end that places the item sends add-to-room analytics and plays
        /// the placement sound, then clears this flag so each placement reports once.
        /// </summary>
        public bool isFromDrawer;
        #endregion
		
        #region Generic functions
        /// <summary>
        /// Builds a new GameObject and runs Setup before returning, so a caller only has to call
        /// Load.
        /// </summary>
        public static RoomItem Create()
        {
            GameObject gameObject = new GameObject("Item");
            RoomItem roomItem = gameObject.AddComponent<RoomItem>();
            roomItem.Setup();
            return roomItem;
        }
        #endregion
        /// <summary>
        /// Set from the item id passed to Load; together with roomId it keys the item's placement
        /// in the model.
        /// </summary>
        public long itemId
        {
            get;
            protected set;
        }

        public long sku
        {
            get;
            protected set;
        }

        /// <summary>
        /// The overlap check runs here because the item's rect only has its real size once the
        /// texture has been applied.
        /// </summary>
        public override void ImageLoadComplete(Texture2D texture)
        {
            base.ImageLoadComplete(texture);

            // Check for unwanted overlaps
            CheckRestrictedUI();
        }

        /// <summary>
        /// Re-syncs the background after every image change so it keeps the item's pivot and size.
        /// </summary>
        public override void ImageSet(Texture2D texture)
        {
            base.ImageSet(texture);

            if (background != null)
            {
                background.RectTransformSet(rectTransform);
            }
        }

        /// <summary>
        /// Requires the model to hold a location entry for this room and item, an item entry and
        /// details for its sku; a missing entry ends in a null dereference.
        /// </summary>
        public void Load(long itemId, long roomId, LayerMoveable layer)
        {
            base.Load(roomId, layer);

            this.itemId = itemId;

			Data.MLocationItem locationItem = MyRoomManager.Instance.model.LocationItemGet(this.roomId, this.itemId);
			Data.MItem item = MyRoomManager.Instance.model.ItemGet(this.itemId);
			this.itemData = MyRoomManager.Instance.model.ItemDetailsGet(item.sku);
            sku = item.sku;
			
            gameObject.name = "Item - " + itemData.name;
            // The stored z coordinate becomes the draw order of the item in its layer.
            zIndex = locationItem.position.z;

            bool isBundleLoading = true;
            bundleInfo = MyRoomManager.Instance.model.BundleInfoGet(sku);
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
                string imagePath = itemData.itemRoomImagePath;
                ImageLoad(imagePath);
            }
			
            // The API position is converted by the base class into an anchor position, and the
            // item is placed from that.
            Vector3 positionAnchor = (Vector3)ConvertPositionApiToAnchor(locationItem.position);
            SetPositionFromAnchor(positionAnchor);
			
            // Background (for some items)
            if (itemData.hasBackground)
            {
                LoadBackground();
            }
        }

        /// <summary>
        /// Parenting without keeping world values lets RectTransformSet then give the child the
        /// item's local pivot and size.
        /// </summary>
        void LoadBackground()
        {
            background = RoomItemBackground.Create();
            background.transform.SetParent(transform, false);
            background.RectTransformSet(rectTransform);
            background.Load(sku);
        }

        /// <summary>
        /// The background is unloaded, destroyed and nulled, so a later ImageSet or Unload skips
        /// it.
        /// </summary>
        public override void Unload()
        {
            base.Unload();

            if (background != null)
            {
                background.Unload();
                Destroy(background.gameObject);
                background = null;
            }
        }

        /// <summary>
        /// The drag position only follows the pointer for the item that the InputManager currently
        /// holds as dragged.
        /// </summary>
        protected override void SetDragPosition(Vector3 positionWorld)
        {
            // Ignore if SceneDrag is not the ItemDrag
            if (InputManager.Instance.ItemDragGet() != this)
            {
                return;
            }

            UpdateDragPosition(positionWorld);
        }


#region Overlap and containment checking

        /// <summary>
        /// Returns true when the item's centre lies inside the drawer's shrunken rect or anywhere
        /// right of the drawer's centre. Example with canvas scale 1: corner (800,0) and size
        /// 200x600 give x from 815 to 1000 with centre 907.5, so item centres 950 and 1100 both
        /// count as over the drawer.
        /// </summary>
        bool IsOverDrawer()
        {
            RectTransform drawerRectTransform = Drawer.Instance.rectTransform;
            bool isOverDrawer = false;
            
            // Error Check - drawer module not enabled
            if (drawerRectTransform == null)
            {
                return false;
            }

            // Create world rect for item
            Rect itemWorldRect = new Rect(
                rectTransform.position.x,
                rectTransform.position.y - rectTransform.rect.height,
                rectTransform.rect.width,
                rectTransform.rect.height
            );

            // Create world rect for drawer
            Vector3[] drawerWorldCorners = new Vector3 [4];
            drawerRectTransform.GetWorldCorners(drawerWorldCorners);
            
            Vector3 drawerWorldPositionOffset = drawerWorldCorners[0];
            // The drawer's left edge is moved right by 15 and its width reduced by 15 before
            // scaling, so drops near that edge do not count.
            float drawerRightBoundry = 15f;
            drawerWorldPositionOffset.x += drawerRightBoundry; // Tweak
            
            Vector2 localScale = MyRoomManager.Instance.canvas.transform.localScale;
            Vector2 drawerWorldSize = drawerRectTransform.rect.size;
            drawerWorldSize.x -= drawerRightBoundry;
            Vector2 drawerWorldSizeUpdated = new Vector2 (localScale.x * drawerWorldSize.x, localScale.y * drawerWorldSize.y);
            Rect drawerWorldRect = new Rect(drawerWorldPositionOffset, drawerWorldSizeUpdated);

            // Check for overlap
            Vector2 itemWorldPositionCenter = itemWorldRect.center;
            if (drawerWorldRect.Contains(itemWorldPositionCenter, true) || drawerWorldRect.center.x < itemWorldPositionCenter.x)
            {
                isOverDrawer = true;
            }

            return isOverDrawer;
        }

        bool IsOverlappingRect(RectTransform otherRectTransform)
        {
            Rect thisRect = GetWorldRect(rectTransform);
            Rect otherRect = GetWorldRect(otherRectTransform);
            return thisRect.Overlaps(otherRect);
        }

        /// <summary>
        /// Builds a world-space rect from the bottom-left world corner and the local size times the
        /// canvas scale; for example a 100x50 rect on a canvas scaled 0.5 gives a 50x25 rect.
        /// </summary>
        Rect GetWorldRect (RectTransform rectTransform)
        {
            Vector3[] drawerWorldCorners = new Vector3 [4];
            rectTransform.GetWorldCorners(drawerWorldCorners);
            
            Vector3 worldPositionOffset = drawerWorldCorners[0];
            Vector2 localScale = MyRoomManager.Instance.canvas.transform.localScale;
            Vector2 worldSize = rectTransform.rect.size;
            Vector2 worldSizeUpdated = new Vector2 (localScale.x * worldSize.x, localScale.y * worldSize.y);
            return new Rect(worldPositionOffset, worldSizeUpdated);
        }

		/// <summary>
		/// Checks the restrictions in list order, and each adjustment moves the item before the
		/// next rect is tested.
		/// </summary>
		void CheckRestrictedUI ()
		{
            List<RectTransform> overlapRestrictionList = MyRoomManager.Instance.roomItemDropRestrictor;
            int totalRestrictionCount = overlapRestrictionList.Count;

            for (int i = 0; i < totalRestrictionCount; i++)
            {
                AdjustOverlapPosition(overlapRestrictionList[i]);
            }
		}

        /// <summary>
        /// Only restrictions at least as large as the item, compared by squared diagonal length,
        /// can push it.
        /// </summary>
        public void AdjustOverlapPosition (RectTransform overlapRectTransform)
        {
 			Rect thisWorldRect = GetWorldRect(rectTransform);
 			Rect overlapWorldRect = GetWorldRect(overlapRectTransform);

            if (thisWorldRect.size.sqrMagnitude > overlapWorldRect.size.sqrMagnitude) 
            {
                return;
            }
            
			bool overlaps = thisWorldRect.Overlaps(overlapWorldRect);
			if (overlaps)
			{
				Rect locationWorldRect = GetWorldRect(LocationSelector.Instance.LocationCurrentGet().RectTransformGet());
				Vector2 locationWorldPositionCenter = locationWorldRect.center;

				Vector2 itemWorldPositionCenter = thisWorldRect.center;
				Vector3 itemWorldPositionCurrent = rectTransform.position;

				float positionOffset = 0;
				// An item left of the room's centre is pushed right until its left edge meets the
				// restriction's right edge, for example xMin 10 and xMax 60 give +50; otherwise
				// its right edge moves to the restriction's left edge, for example 900 and 870
				// give -30.
				if (itemWorldPositionCenter.x < locationWorldPositionCenter.x)
				{
					positionOffset = Mathf.Abs(thisWorldRect.xMin - overlapWorldRect.xMax);
				}
				else
				{
					positionOffset = -Mathf.Abs(thisWorldRect.xMax - overlapWorldRect.xMin);
				}

				// Only x changes; y and z keep their values.
				rectTransform.position = new Vector3(itemWorldPositionCurrent.x + positionOffset, itemWorldPositionCurrent.y, itemWorldPositionCurrent.z);
			}
        }
#endregion


#region Event handling
        /// <summary>
        /// Drag release and highlight reset happen before any branch, so neither path leaves the
        /// drag held or the drawer lit.
        /// </summary>
        public override void EventDragEnd (UnityEngine.EventSystems.PointerEventData eventData)
		{
            // Ignore if SceneDrag is not the ItemDrag OR if events are used with another touch id
            if (InputManager.Instance.ItemDragGet() != this || InputManager.Instance.CurrentTouchIdGet() != eventData.pointerId)
            {
                return;
            }

            isBeingDragged = false;

            ItemManager.Instance.ReturnToParent();
            InputManager.Instance.ItemDragRelease(this, eventData.pointerId);

			Drawer.Instance.SetActiveHighlight(false);

            // Item dropped on drawer
            if (IsOverDrawer() && Drawer.Instance.GetIsOpen())
            {
                // Save state to model
                layer.ItemRemove(this);

                // The location entry is removed before Drawer.Refresh, so the refreshed drawer
                // already lists the item as available.
                LocationSelector.Instance.LocationCurrentGet().RemoveItem(itemId, sku);

                Drawer.Instance.Refresh(false);
				
                // Audio
                AudioPlayItemRemoved();
				
                // Analytics
                AnalyticsMessenger.SendItemRemoveFromRoom(itemId);

                // Remove from stage
                ItemManager.Instance.ItemPoolAdd(this);
                // The pooled item skips the overlap, placement and save steps below.
                return;
            }

            // Check for overlaps
            CheckRestrictedUI();

            // Fit item into play area
			PlacementCheck();
			
			// Coming from Item Drawer? then Analytics and Audio
			if (isFromDrawer)
            {
            	isFromDrawer = false;
            	AnalyticsMessenger.SendItemAddToRoom(itemId, roomId);
				AudioPlayItemAdded();
            }
            
            // Save updated position
            MyRoomManager.Instance.model.LocationItemGet(roomId, itemId).position = GetConvertedCoordinates();
            APICalls.SaveItemStatePayload (itemId, roomId, GetConvertedCoordinates(), OnSaveItemComplete, OnSaveItemError, OnSaveItemTimeout);
		}

        /// <summary>
        /// The base drag handling runs for every event, even when the guard below returns early.
        /// </summary>
        public override void EventDrag(UnityEngine.EventSystems.PointerEventData eventData)
		{
            base.EventDrag(eventData);

            // Ignore if SceneDrag is not the ItemDrag OR if events are used with another touch id
            if (InputManager.Instance.ItemDragGet() != this || InputManager.Instance.CurrentTouchIdGet() != eventData.pointerId)
            {
                return;
            }

            // Drawer overlap
            if (IsOverDrawer())
            {
                Drawer.Instance.SetActiveHighlight(true);
            }
            else
            {
                Drawer.Instance.SetActiveHighlight(false);
            }
		}

        /// <summary>
        /// Only logs the outcome; the model already holds the new position whatever the reply says.
        /// </summary>
        void OnSaveItemComplete(CYDAVIKWebServicesResponse<Payloads.V1.SaveItemStatePayload> payload)
        {
            if (payload.m_success)
            {
                Debug.Log("payload response for save item: " + payload);
            }
            else
            {
                Debug.LogError("The API Could not retrieve the SaveItem payload.");
            }
        }

        void OnSaveItemError()
        {
        }

        void OnSaveItemTimeout()
        {
        }

#endregion

		private void AudioPlayItemRemoved ()
        {
        	#pragma warning disable CS0618 // Type or member is obsolete
        	UnityAudioPlayerController.instance.PlaySoundById (SOUND_ITEM_REMOVE);
        	#pragma warning restore CS0618 // Type or member is obsolete
        }
        
		private void AudioPlayItemAdded ()
        {
        	#pragma warning disable CS0618 // Type or member is obsolete
        	UnityAudioPlayerController.instance.PlaySoundById (SOUND_ITEM_ADD);
        	#pragma warning restore CS0618 // Type or member is obsolete
        }

		/// <summary>
		/// Keeps x between 0 and the screen width minus half the item's width, and y between the
		/// item's height and the screen top. For a 1920x1080 screen and a 200x100 item, x is held
		/// in 0..1820 and y in 100..1080. The returned z is always 0.
		/// </summary>
		protected override Vector3 ScreenPositionClamp (Vector3 positionScreen)
        {
			Rect itemWorldRect = GetItemScreenRect();
			
			// Clamp bounds
			Vector2 minBounds = new Vector2(0, itemWorldRect.height);
			Vector2 maxBounds = new Vector2(Screen.width - itemWorldRect.width / 2, Screen.height);

            // Clamp final position to be within the bounds
            Vector3 positionScreenClamped = Vector3.zero;
			positionScreenClamped.x = Mathf.Clamp (positionScreen.x, minBounds.x, maxBounds.x);
			positionScreenClamped.y = Mathf.Clamp (positionScreen.y, minBounds.y, maxBounds.y);
			
            return positionScreenClamped;
        }
    }
}
