/*
 * Builds and runs one room view. Setup finds or adds six layer components at fixed child paths,
 * plus the buy button, its canvas group and a loading indicator. Load stores the room id and calls
 * Refresh, which draws the room image, its items and the avatar from MyRoomManager's model. The
 * same room id drives the ticket check, the purchase modals and the APICalls requests. Every later
 * call uses fields that Setup assigns, so Setup must run first. loadingRegistry tracks objects
 * still loading, and the indicator is hidden once that list empties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.MyRoom.Data;
using static CYDAVIK.DalneTia.MyRoom.Data.MModel;
using CYDAVIK.DalneTia.MyRoom.UI;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using CYDAVIK.DalneTia.MyRoom.Analytics;
using CYDAVIK.DalneTia.UserData;
using DG.Tweening;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class Location : MonoBehaviour
	{
		/// <summary>
		/// Child paths resolved in SetupLayers. Each one gets a layer component and a
		/// back-reference to this Location.
		/// </summary>
		private const string OBJ_LAYER_BACKGROUND = "Layers/Background";
		private const string OBJ_LAYER_FLOORS = "Layers/Floors";
		private const string OBJ_LAYER_FOREGROUND = "Layers/Foreground";
		private const string OBJ_LAYER_LOCATION = "Layers/Location";
		private const string OBJ_LAYER_WALLPAPER = "Layers/Wallpaper";
		private const string OBJ_LAYER_WINDOWS_AND_DOORS = "Layers/Windows and Doors";

		/// <summary>
		/// The button and the canvas group use the same path, so ButtonBuyNow and its CanvasGroup
		/// sit on one child object.
		/// </summary>
		private const string OBJ_BUTTON_BUY_NOW = "Layers/BuyNow";
		private const string OBJ_CANVAS_BUY_NOW = "Layers/BuyNow";

		private const string MODAL_CONFIRM_TITLE = "Confirm Purchase";
		private const string MODAL_CONFIRM_MESSAGE = "Do you want to buy this?";
		/// <summary>
		/// The sprite tags are rich-text markup that places an icon before the label.
		/// </summary>
		private const string MODAL_CONFIRM_CANCEL = "<sprite=\"no_icon\" index=0>No";
		private const string MODAL_CONFIRM_ACCEPT = "<sprite=\"yes_icon\" index=0>Yes";

		private const string MODAL_NOT_ENOUGH_TITLE = "Shopping";
		/// <summary>
		/// {0} is filled with the ticket shortfall. This singular form is used only when the
		/// shortfall is exactly 1.
		/// </summary>
		private const string MODAL_NOT_ENOUGH_MESSAGE_SINGULAR = "You need <color=red>{0}</color> more ticket to buy this.";
		private const string MODAL_NOT_ENOUGH_MESSAGE = "You need <color=red>{0}</color> more tickets to buy this.";
		private const string MODAL_NOT_ENOUGH_CANCEL = "Close";
		private const string MODAL_NOT_ENOUGH_ACCEPT = "Earn Tickets";

		/// <summary>
		/// Passed to ShowModal as the modals' cancel and accept audio keys.
		/// </summary>
		private const string YES_VO = "my_room_sfx_yes";
		private const string NO_VO = "my_room_sfx_no";
		private const string CLOSE_VO = "my_room_vo_close";
		private const string EARN_TICKETS_VO = "my_room_vo_earn_tickets";

		private const string SFX_FLOOR = "my_room_sfx_floor";
		private const string SFX_WALLPAPER = "my_room_sfx_wallpaper";

		private const string SFX_ROOM_PURCHASE = "my_room_sfx_room_purchase";
		private const string MODAL_CONFIRM_VO = "my_room_vo_do_you_want_to_buy_this";

		/// <summary>
		/// Resources path of the prefab that SetupLoadingIndicator instantiates.
		/// </summary>
		private const string PREFAB_LOADING = "Prefabs/Loading";

		/// <summary>
		/// Key for every model lookup in this class. Load assigns it, and Refresh depends on it.
		/// </summary>
		private long roomId;
		private LayerStationary layerBackground;
		private LayerStationary layerFloors;
		private LayerStationary layerWallpaper;
		private LayerStationary layerLocation;
		private LayerMoveable layerForeground;
		private LayerMoveable layerWindowsAndDoors;
		/// <summary>
		/// Filled only by LoadAvatar, from ItemManager's pool, when the room is acquired and avatar
		/// data exists. UnloadAvatar returns it to the pool and sets it to null.
		/// </summary>
		public RoomAvatar roomAvatar;
		private ButtonBuyNow buttonBuyNow;
		private CanvasGroup canvasBuyNow;
		/// <summary>
		/// Built at the end of SetupLayers. AddItem indexes it by the layer read from an item's
		/// details.
		/// </summary>
		private Dictionary<MLocationLayers, LayerBase> layers;
		private GameObject loadingIndicator;
		/// <summary>
		/// Objects whose loading is still pending. The indicator is hidden only when this list is
		/// empty.
		/// </summary>
		private List<UnityEngine.Object> loadingRegistry;
		/// <summary>
		/// Whether this room is the one on show. Changed only through ActiveSet.
		/// </summary>
		private bool active;

        /// <summary>
        /// The Location layer's RectTransform, captured in SetupLayers.
        /// </summary>
        public RectTransform locationRect;
        private RectTransform  rectTransform;

        public bool ActiveGet()
		{
			return this.active;
		}

		/// <summary>
		/// Stores the flag, then applies it to the loading indicator and the buy canvas through
		/// OnActive.
		/// </summary>
		public void ActiveSet(bool active)
		{
			this.active = active;
			this.OnActive();
		}

		/// <summary>
		/// Compares the user's points, cast to int, with the room's ticket cost. Example: a cost of
		/// 10 with 7 points gives a shortfall of 3. That plays the ticket voice line for 3 and
		/// shows "You need 3 more tickets". Accepting that modal navigates to the learning path.
		/// With 10 or more points, the confirm modal is shown instead, and its accept button calls
		/// LocationBuy. The confirmation-view analytics event is sent in both cases.
		/// </summary>
		public void AttemptBuyLocation()
		{
			MLocation location = MyRoomManager.Instance.model.LocationGet(this.roomId);
			int locationCost = location.tickets;
			int currentPoints = (int)UserDataManager.instance.GetCurrentUser().m_points;
			string locationName = location.name;

			AnalyticsMessenger.SendConfirmationView();

            if (currentPoints >= locationCost)
            {
                UnityAudioPlayerController.instance.PlaySoundById (Location.MODAL_CONFIRM_VO);
                this.ShowModal (locationName, locationCost, Location.MODAL_CONFIRM_ACCEPT, Location.MODAL_CONFIRM_CANCEL, Location.MODAL_CONFIRM_TITLE, Location.MODAL_CONFIRM_MESSAGE, Location.NO_VO, Location.YES_VO, this.LocationBuy, this.OnConfirmModalCancel);
            }
            else
            {
                int diff = locationCost - currentPoints;
                // Here the shortfall is always at least 1, so the singular text appears only for a
                // shortfall of exactly 1.
                string message = (diff > 1) ? string.Format (Location.MODAL_NOT_ENOUGH_MESSAGE, diff) : string.Format (Location.MODAL_NOT_ENOUGH_MESSAGE_SINGULAR, diff);
                string audioKey = MyRoomManager.Instance.audioManager.GetTicketVO (diff);
                // Plays the audio key chosen for this shortfall in the rollover audio group.
                SoundConfigParamObject ticketAudioConfig = new SoundConfigParamObject (
                    audioKey,
                    null,
                    null,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    AudioGroupType.ROLLOVER_AUDIO
                );

                UnityAudioPlayerController.instance.PlaySound (ticketAudioConfig);

                // ShowModal takes the cancel audio key before the accept key, while its button
                // texts come accept first. Close is therefore paired with CLOSE_VO, and Earn
                // Tickets with EARN_TICKETS_VO.
                this.ShowModal (locationName, locationCost, Location.MODAL_NOT_ENOUGH_ACCEPT, Location.MODAL_NOT_ENOUGH_CANCEL, Location.MODAL_NOT_ENOUGH_TITLE, message, Location.CLOSE_VO, Location.EARN_TICKETS_VO, this.GoToLearningPath, this.OnConfirmModalCancel);
            }
		}

		public void OnActive()
		{
			if (this.active) {
				this.OnActiveTrue ();
			} else {
				this.OnActiveFalse ();
			}
		}

		private void OnActiveTrue()
		{
			this.LoadingIndicatorSet (false);
            this.canvasBuyNow.blocksRaycasts = true;
        }

		/// <summary>
		/// Shows the indicator, then LoadingCheck hides it again right away if nothing is
		/// registered. The buy canvas also stops catching clicks.
		/// </summary>
		private void OnActiveFalse()
		{
			this.LoadingIndicatorSet (true);
			this.LoadingCheck ();
            this.canvasBuyNow.blocksRaycasts = false;
        }

		private void OnConfirmModalCancel()
		{
			AnalyticsMessenger.SendPurchaseModalClick ("close");
		}

		/// <summary>
		/// Closes the drawer, then checks the balance again when the purchase is confirmed. If the
		/// balance no longer covers the cost, no request is sent and nothing else happens.
		/// </summary>
		private void LocationBuy()
		{
			Drawer.Instance.CloseDrawer();

			AnalyticsMessenger.SendPurchaseModalClick ("yes");

			MLocation location = MyRoomManager.Instance.model.LocationGet(this.roomId);
			int locationCost = location.tickets;
			int currentPoints = (int)UserDataManager.instance.GetCurrentUser ().m_points;

			if (currentPoints >= locationCost) {
				APICalls.BuyLocation (this.roomId, this.OnLocationPurchaseComplete, this.OnLocationPurchaseFailure, this.OnLocationPurchaseTimeout);
			}
		}

		/// <summary>
		/// On success, the cost is deducted locally and the server payload is merged into the
		/// model. The drawer and this room are then reloaded, the room is marked acquired, and
		/// LocationSelector is told about the selection. Refresh runs before LocationAcquiredSet,
		/// so the acquired flag read inside Refresh is whatever the model holds after
		/// PayloadAppend.
		/// </summary>
		private void OnLocationPurchaseComplete(CYDAVIKWebServicesResponse<BuyLocationPayload> payload)
		{
			if (payload.m_success) {
				UnityAudioPlayerController.instance.PlaySoundById (Location.SFX_ROOM_PURCHASE);

				int locationCost = MyRoomManager.Instance.model.LocationGet(this.roomId).tickets;

				UserDataManager.instance.AddPoints (-locationCost);

				AnalyticsMessenger.SendLocationPurchaseSuccess (locationCost, this.roomId);

				BuyLocationPayload buyPayload = payload.m_payload;

				MyRoomManager.Instance.model.PayloadAppend (buyPayload);

				Drawer.Instance.Reload ();

				this.Refresh ();

				MyRoomManager.Instance.model.LocationAcquiredSet (this.roomId, true);

				bool showActivityIndicator = true;

				LocationSelector.Instance.LocationSelected (showActivityIndicator);
			} else {
				// An unsuccessful response sends a ValidateSC message instead of updating
				// anything.
				Transmitter.instance.Send<ValidateSC>(new ValidateSC());
			}
		}

		private void OnLocationPurchaseFailure()
		{
			Debug.LogError("Location purchase failed");
		}

		private void OnLocationPurchaseTimeout()
		{
			Debug.LogError("Location purchase timed out");
		}

		/// <summary>
		/// Releases the buttons, then the layers, then the avatar. buttonBuyNow is null afterwards,
		/// and LoadPrice and ButtonBuyNowEnable dereference it, so Setup must run again before
		/// Refresh.
		/// </summary>
		public void CleanUp()
		{
			this.CleanUpButtons();

			this.CleanUpLayers();

			this.CleanUpAvatar();
		}

		/// <summary>
		/// Calls CleanUp on the avatar but keeps the reference and does not return it to the pool,
		/// unlike UnloadAvatar.
		/// </summary>
		private void CleanUpAvatar()
		{
			if (this.roomAvatar != null)
				this.roomAvatar.CleanUp();
		}

		private void CleanUpButtons()
		{
			this.buttonBuyNow.CleanUp();
			this.buttonBuyNow = null;
		}

		private void CleanUpLayers()
		{
			this.layerBackground.CleanUp();
			this.layerFloors.CleanUp();
			this.layerLocation.CleanUp();
			this.layerWallpaper.CleanUp();
			this.layerForeground.CleanUp();
			this.layerWindowsAndDoors.CleanUp();
		}

		private void GoToLearningPath()
		{
			AnalyticsMessenger.SendEarnMoreTicketsClick();

			Transmitter.instance.Send<NavigationEventRequestedSC> (new NavigationEventRequestedSC ("LearningPath"));
		}

		/// <summary>
		/// Shows the buy button when enabled is true and hides it otherwise. The log line uses the
		/// object name that Load sets.
		/// </summary>
		private void ButtonBuyNowEnable(bool enabled)
		{
			if (this.buttonBuyNow == null) {
				Debug.LogError ("m_button_buy_now = null " + this.gameObject.name + " " + Time.time);
			}

			this.buttonBuyNow.gameObject.SetActive (enabled);
		}

		/// <summary>
		/// Only the two moveable layers are affected. Setup calls this with false.
		/// </summary>
		public void LayersEnable(bool enabled)
		{
			this.layerForeground.BlocksRaycasts (enabled);
			this.layerWindowsAndDoors.BlocksRaycasts (enabled);
		}

		/// <summary>
		/// The object is renamed from the location's name before roomId is stored. Refresh then
		/// rebuilds everything for that id.
		/// </summary>
		public void Load(long roomId)
		{
			this.gameObject.name = "Location - " + MyRoomManager.Instance.model.LocationGet (roomId).name;

			this.roomId = roomId;

			this.Refresh ();
		}

		/// <summary>
		/// The buy button is visible only while the room is not acquired.
		/// </summary>
		private void LoadButtons()
		{
			MLocation location = MyRoomManager.Instance.model.LocationGet(this.roomId);

			if (location.acquired) {
				this.ButtonBuyNowEnable (false);
			} else {
				this.ButtonBuyNowEnable (true);
			}
		}

		private void LoadComplete()
		{
			this.LoadingIndicatorSet (false);
		}

		/// <summary>
		/// Returns early for unacquired rooms or when no avatar data exists. Otherwise it takes a
		/// pooled avatar and parents it under the foreground layer without keeping world position.
		/// It scales the avatar by AVATAR_SCALE and registers it with that layer. The avatar fades
		/// in only if this room is the model's active location; otherwise it is hidden at once.
		/// </summary>
		private void LoadAvatar()
		{
			MLocation location = MyRoomManager.Instance.model.LocationGet(this.roomId);

			if (!location.acquired) {
				return;
			}

			if (MyRoomManager.Instance.model.avatarData == null) {
				return;
			}

			this.roomAvatar = ItemManager.Instance.AvatarPoolGet ();
			this.roomAvatar.LocationSet (this);
			this.roomAvatar.transform.SetParent (this.layerForeground.transform, false);
			this.roomAvatar.transform.localScale = Vector3.one * Constants.AVATAR_SCALE;
			this.roomAvatar.Load (this.roomId, this.layerForeground);
			this.AddItem (this.roomAvatar, MLocationLayers.FOREGROUND);

			if (this.roomId == MyRoomManager.Instance.model.LocationActiveIdGet ()) {
				this.AvatarFadeIn ();
			} else {
				this.AvatarHide ();
			}
		}

		/// <summary>
		/// An empty room hides the indicator and returns. Otherwise the indicator is shown when the
		/// room is inactive, and each item is loaded into its layer.
		/// </summary>
		private void LoadItems()
		{
			List<long> locationIds = MyRoomManager.Instance.model.LocationItemsKeys(this.roomId);

			if (locationIds.Count < 1) {
				this.LoadingIndicatorSet (false);
				return;
			}

			if (!this.active) {
				this.LoadingIndicatorSet (true);
			}

			for (int i = 0; i < locationIds.Count; i++) {
				this.LoadItem (locationIds [i]);
			}
		}

		/// <summary>
		/// Runs after items and the avatar are added, so both are stacked together by Z.
		/// </summary>
		private void LayersSortByZ()
		{
			this.layerForeground.StackByZ ();
			this.layerWindowsAndDoors.StackByZ ();
		}

		private void LoadItem(long itemId)
		{
			MItem item = MyRoomManager.Instance.model.ItemGet (itemId);

			this.LoadItemLayer (itemId, item.sku);
		}

		/// <summary>
		/// Uses the model's active room id rather than this.roomId for both the model entry and the
		/// item's Load call. A pooled RoomItem is placed under the layer that the sku's details
		/// name. Moveable layers get the item itself, and stationary layers get the sku.
		/// </summary>
		public RoomItem AddItem(long itemId, long itemSku)
		{
			long roomId = MyRoomManager.Instance.model.roomIdActive;

			MLocation location = MyRoomManager.Instance.model.LocationGet (roomId);

			MLocationItem locationItem = new MLocationItem (itemId);

			location.ItemAdd (locationItem);

			MLocationLayers itemLayer = this.GetItemLayer (itemSku);

			LayerBase layer = this.layers [itemLayer];

			RoomItem item = ItemManager.Instance.ItemPoolGet ();
			item.LocationSet (this);
			item.transform.SetParent (layer.transform, false);
			item.Load (itemId, roomId, (LayerMoveable)layer);

			if (itemLayer.Equals(MLocationLayers.FOREGROUND) || itemLayer.Equals (MLocationLayers.WINDOWS_AND_DOORS)) {
				((LayerMoveable)layer).ItemAdd (item);
			} else if (itemLayer.Equals (MLocationLayers.BACKGROUND)) {
				((LayerStationary)layer).Add (itemSku, true);
			} else {
				((LayerStationary)layer).Add (itemSku, false);
			}

			return item;
		}

		/// <summary>
		/// Only FOREGROUND and WINDOWS_AND_DOORS are handled. Any other layer value is ignored.
		/// </summary>
		public void AddItem(RoomObjectMoveable roomObject, MLocationLayers layer)
		{
			if (layer == MLocationLayers.FOREGROUND) {
				this.layerForeground.ItemAdd (roomObject);
			}

			if (layer == MLocationLayers.WINDOWS_AND_DOORS) {
				this.layerWindowsAndDoors.ItemAdd (roomObject);
			}
		}

		/// <summary>
		/// Replaces the first item in this room that shares the new item's layer. The loop stops
		/// right after that removal, so at most one item is taken out. Example: adding a wallpaper
		/// item removes the current wallpaper entry, adds the new one, then calls ChangeWallpaper.
		/// Layers without an entry in changeFunctions only get the model update and the drawer
		/// refresh.
		/// </summary>
		public void ChangeItem(long newItemId)
		{
			MItem itemToAdd = MyRoomManager.Instance.model.ItemGet (newItemId);
			MItemDetails itemToAddDetails = MyRoomManager.Instance.model.ItemDetailsGet (itemToAdd.sku);
			MLocation locationRoom = MyRoomManager.Instance.model.LocationGet (this.roomId);

			foreach (long key in locationRoom.items.Keys) {
				MLocationItem locationItem = locationRoom.items [key];
				MItem item = MyRoomManager.Instance.model.ItemGet (locationItem.memberItemId);
				MItemDetails itemDetails = MyRoomManager.Instance.model.ItemDetailsGet (item.sku);

				if (itemDetails.layer == itemToAddDetails.layer) {
					locationRoom.ItemRemove (locationItem.memberItemId);
					break;
				}
			}

			MLocationItem locationItemToAdd = new MLocationItem (newItemId);

			locationRoom.ItemAdd (locationItemToAdd);

			Drawer.Instance.Refresh (false);

			MLocationLayers layer = this.GetItemLayer (itemToAdd.sku);
			Dictionary<MLocationLayers, Action<long, long>> changeFunctions = new Dictionary<MLocationLayers, Action<long, long>> ();
			changeFunctions.Add (MLocationLayers.BACKGROUND, this.ChangeBackground);
			changeFunctions.Add (MLocationLayers.FLOORS, this.ChangeFloor);
			changeFunctions.Add (MLocationLayers.WALLPAPER, this.ChangeWallpaper);
			if (changeFunctions.ContainsKey (layer)) {
				changeFunctions [layer].Invoke (newItemId, itemToAdd.sku);
			}
		}

		/// <summary>
		/// The background uses location bounds. The choice is saved to the server and reported to
		/// analytics.
		/// </summary>
		private void ChangeBackground(long itemId, long itemSku)
		{
			bool useLocationBounds = true;
			this.layerBackground.Change (itemSku, useLocationBounds);
			this.APISetRoomProperty (MLocationLayers.BACKGROUND, itemId);
			AnalyticsMessenger.SendChangeRoomBackground (itemId, this.roomId);
		}

		private void ChangeFloor(long itemId, long itemSku)
		{
			UnityAudioPlayerController.instance.PlaySoundById (Location.SFX_FLOOR);
			bool useLocationBounds = false;
			this.layerFloors.Change (itemSku, useLocationBounds);
			this.APISetRoomProperty (MLocationLayers.FLOORS, itemId);
			AnalyticsMessenger.SendChangeRoomFloor (itemId, this.roomId);
		}

		/// <summary>
		/// Plays both the wallpaper and floor sounds before swapping the wallpaper.
		/// </summary>
		private void ChangeWallpaper(long itemId, long itemSku)
		{
			UnityAudioPlayerController.instance.PlaySoundById (Location.SFX_WALLPAPER);
			UnityAudioPlayerController.instance.PlaySoundById (Location.SFX_FLOOR);
			bool useLocationBounds = false;
			this.layerWallpaper.Change (itemSku, useLocationBounds);
			this.APISetRoomProperty (MLocationLayers.WALLPAPER, itemId);
			AnalyticsMessenger.SendChangeRoomWallpaper (itemId, this.roomId);
		}

		/// <summary>
		/// Maps the three stationary layer values to the server property name. Any other layer
		/// leaves the name as String.Empty.
		/// </summary>
		public void APISetRoomProperty(MLocationLayers layer, long item_id)
		{
			string property = String.Empty;
			if (layer == MLocationLayers.BACKGROUND) property = "background";
			if (layer == MLocationLayers.FLOORS) property = "floors";
			if (layer == MLocationLayers.WALLPAPER) property = "wallpaper";

			APICalls.SetRoomProperty (this.roomId, property, item_id, this.APISetRoomPropertyComplete, this.APISetRoomPropertyFailure, this.APISetRoomPropertyTimeout);
		}

		private void APISetRoomPropertyComplete(CYDAVIKWebServicesResponse<SetRoomPropertyPayload> response)
		{
			if (response.m_success) {

			}
		}

		private void APISetRoomPropertyFailure()
		{

		}

		private void APISetRoomPropertyTimeout()
		{

		}

		/// <summary>
		/// Each step reads the model by roomId, so Load must have set it first.
		/// </summary>
		public void Refresh()
		{
			this.LoadLayers ();
			this.LoadButtons ();
			this.LoadPrice ();
		}

		/// <summary>
		/// Removes the item from the active room's model data, then sends a state save for it with
		/// 0L and a zero position. The callbacks ignore the result.
		/// </summary>
		public void RemoveItem(long itemId, long sku)
		{
			long roomId = MyRoomManager.Instance.model.roomIdActive;

			MLocation location = MyRoomManager.Instance.model.LocationGet (roomId);

			location.ItemRemove (itemId);

			APICalls.SaveItemStatePayload (itemId, 0L, Vector3.zero, this.OnItemRemoveComplete, this.OnItemRemoveFailure, this.OnItemRemoveTimeout);
		}

		/// <summary>
		/// The LOCATION layer and any unlisted value fall to default and load nothing.
		/// </summary>
		private void LoadItemLayer(long itemId, long sku)
		{
			switch (GetItemLayer (sku)) {
			case MLocationLayers.BACKGROUND:
				LoadItemBackground (itemId);
				break;
			case MLocationLayers.FLOORS:
				LoadItemFloors (itemId);
				break;
			case MLocationLayers.FOREGROUND:
				LoadItemForground (itemId);
				break;
			case MLocationLayers.WALLPAPER:
				LoadItemWallpaper (itemId);
				break;
			case MLocationLayers.WINDOWS_AND_DOORS:
				LoadItemWindowsAndDoors (itemId);
				break;
			default:
				break;
			}
		}

		private MLocationLayers GetItemLayer(long sku)
		{
			MItemDetails details = MyRoomManager.Instance.model.ItemDetailsGet (sku);

			return details.layer;
		}

		/// <summary>
		/// Only the background loads with location bounds. Floors and wallpaper pass false.
		/// </summary>
		private void LoadItemBackground(long itemId)
		{
			bool useLocationBounds = true;
			this.layerBackground.Load (itemId, this.roomId, useLocationBounds);
		}

		private void LoadItemFloors(long itemId)
		{
			this.layerFloors.Load (itemId, this.roomId, false);
		}

		private void LoadItemForground(long itemId)
		{
			this.layerForeground.ItemLoad (itemId, this.roomId);
		}

		/// <summary>
		/// The asset loader is used only when bundle info exists and has a mask. Example: bundle
		/// info with a null mask loads the image at imagePath instead. layerLocation is registered
		/// before either load starts, so LoadingCheck keeps the indicator up until that object is
		/// unregistered.
		/// </summary>
		private void LocationLoad()
		{
			MLocation location = MyRoomManager.Instance.model.LocationGet(this.roomId);

			long bundleSku = location.roomSku;

			MBundleInfo bundleInfo =  MyRoomManager.Instance.model.BundleInfoGet(bundleSku);

			bool useAssetLoader = true;

			if (bundleInfo != null) {
				if (bundleInfo.mask != null) {
					useAssetLoader = true;
				} else {
					useAssetLoader = false;
				}
			} else {
				useAssetLoader = false;
			}

			this.LoadingRegister ( this.layerLocation );

			if (useAssetLoader) {
				this.layerLocation.AssetLoad(bundleSku);
			} else {
				string path = location.imagePath;
				this.layerLocation.ImageLoad(path);
			}
		}

		/// <summary>
		/// The button shows the raw ticket count as text.
		/// </summary>
		private void LoadPrice()
		{
			MLocation location = MyRoomManager.Instance.model.LocationGet(this.roomId);

			this.buttonBuyNow.PriceSet((location.tickets).ToString());
		}

		private void LoadItemWallpaper(long itemId)
		{
			this.layerWallpaper.Load (itemId, this.roomId, false);
		}

		private void LoadItemWindowsAndDoors(long itemId)
		{
			this.layerWindowsAndDoors.ItemLoad (itemId, this.roomId);
		}

		/// <summary>
		/// Room image first, then items, then the avatar. The Z sort runs last so it covers
		/// everything just added.
		/// </summary>
		private void LoadLayers()
		{
			this.LocationLoad ();
			this.LoadItems ();
			this.LoadAvatar ();
			this.LayersSortByZ ();
		}

		/// <summary>
		/// Empties every layer, then returns the avatar to the pool and clears the reference.
		/// </summary>
		public void Unload()
		{
			this.UnloadLayers ();
			this.UnloadAvatar ();
		}

		private void UnloadAvatar()
		{
			if (this.roomAvatar != null) {
				ItemManager.Instance.AvatarPoolAdd (this.roomAvatar);
				this.roomAvatar = null;
			}
		}

		private void UnloadLayers()
		{
			this.layerBackground.Unload ();
			this.layerFloors.Unload ();
			this.layerLocation.Unload ();
			this.layerWallpaper.Unload ();
			this.layerForeground.Unload ();
			this.layerWindowsAndDoors.Unload ();
		}

		/// <summary>
		/// Only acquired rooms are saved as the last location.
		/// </summary>
		public void SaveLastLocationPayload()
		{
			if (this.IsAcquired ()) {
				APICalls.SaveLastLocation (this.roomId, this.SaveLastLocationPayloadComplete, this.SaveLastLocationPayloadFail, this.SaveLastLocationPayloadTimeOut);
			}
		}

		private void SaveLastLocationPayloadComplete(CYDAVIKWebServicesResponse<SaveLastLocationPayload> payload)
		{
			if (payload.m_success) {
				SaveLastLocationPayload successPayload = payload.m_payload;
				this.SaveLastLocationPayloadSuccess (successPayload);
			} else {
				// The error code is read from the response payload's error object.
				Debug.LogError ("The API Could not retrieve the SaveLastLocationPayload payload." + payload.m_payload.m_error.m_code);
			}
		}

		private void SaveLastLocationPayloadFail()
		{

		}

		private void SaveLastLocationPayloadSuccess(SaveLastLocationPayload payload)
		{

		}

		private void SaveLastLocationPayloadTimeOut()
		{

		}

		/// <summary>
		/// Order matters. SetupLoadingIndicator must run before anything calls LoadingIndicatorSet,
		/// and SetupButtons must run before OnActive touches canvasBuyNow. Moveable layers start
		/// with raycasts off.
		/// </summary>
		public void Setup()
		{
			this.gameObject.SetActive(true);
			this.rectTransform = this.GetComponent<RectTransform>();
			this.SetupLayers();
			this.SetupLoadingIndicator ();
			this.SetupButtons ();
			this.LayersEnable (false);
		}

		private void SetupButtons()
		{
			this.buttonBuyNow = transform.FindObjectAddComponent<ButtonBuyNow> (Location.OBJ_BUTTON_BUY_NOW);
			this.buttonBuyNow.Setup ();
			this.buttonBuyNow.LocationSet (this);

			// If no CanvasGroup is found at that path, one is added through
			// FindObjectAddComponent.
			this.canvasBuyNow = transform.FindObjectGetComponent<CanvasGroup> (Location.OBJ_CANVAS_BUY_NOW);

			if (this.canvasBuyNow == null) {
				this.canvasBuyNow = transform.FindObjectAddComponent<CanvasGroup> (Location.OBJ_CANVAS_BUY_NOW);
			}
		}

		/// <summary>
		/// Each layer is found or added at its path, linked back to this Location, and set up. The
		/// dictionary is filled last, once all six exist.
		/// </summary>
		private void SetupLayers()
		{
			this.layerBackground = transform.FindObjectAddComponent<LayerStationary> (OBJ_LAYER_BACKGROUND);
			this.layerBackground.LocationSet (this);
			this.layerBackground.Setup ();

			this.layerFloors = transform.FindObjectAddComponent<LayerStationary> (OBJ_LAYER_FLOORS);
			this.layerFloors.LocationSet (this);
			this.layerFloors.Setup ();

			this.layerLocation = transform.FindObjectAddComponent<LayerStationary> (OBJ_LAYER_LOCATION);
			this.layerLocation.LocationSet (this);
			this.layerLocation.Setup ();
            this.locationRect = this.layerLocation.GetComponent<RectTransform>();

			this.layerWallpaper = transform.FindObjectAddComponent<LayerStationary> (OBJ_LAYER_WALLPAPER);
			this.layerWallpaper.LocationSet (this);
			this.layerWallpaper.Setup ();

			this.layerForeground = transform.FindObjectAddComponent<LayerMoveable> (OBJ_LAYER_FOREGROUND);
			this.layerForeground.LocationSet (this);
			this.layerForeground.Setup ();

			this.layerWindowsAndDoors = transform.FindObjectAddComponent<LayerMoveable> (OBJ_LAYER_WINDOWS_AND_DOORS);
			this.layerWindowsAndDoors.LocationSet (this);
			this.layerWindowsAndDoors.Setup ();

			this.layers = new Dictionary<MLocationLayers, LayerBase> () {
				{ MLocationLayers.BACKGROUND, this.layerBackground },
				{ MLocationLayers.FLOORS, this.layerFloors },
				{ MLocationLayers.LOCATION, this.layerLocation },
				{ MLocationLayers.WALLPAPER, this.layerWallpaper },
				{ MLocationLayers.FOREGROUND, this.layerForeground },
				{ MLocationLayers.WINDOWS_AND_DOORS, this.layerWindowsAndDoors }
			};
		}

		/// <summary>
		/// Creates the registry and instantiates the prefab at the origin. The prefab is parented
		/// without keeping world position and made the last sibling, so it draws above the layers
		/// in the UI. It starts hidden.
		/// </summary>
		private void SetupLoadingIndicator ()
		{
			this.loadingRegistry = new List<UnityEngine.Object>();

			this.loadingIndicator = Instantiate (Resources.Load (Location.PREFAB_LOADING), Vector3.zero, Quaternion.identity) as GameObject;
			this.loadingIndicator.transform.SetParent (this.transform, false);
			this.loadingIndicator.transform.SetAsLastSibling ();
			this.LoadingIndicatorSet (false);
		}

		/// <summary>
		/// Saves this room as the last location if acquired, then reloads the drawer.
		/// </summary>
		public void Selected()
		{
			this.SaveLastLocationPayload();
			Drawer.Instance.Reload ();
		}

		/// <summary>
		/// Packs the texts, audio keys, callbacks, cost and name into the modal parameters. The
		/// room image comes from the Location layer's sprite. The modal is created under
		/// MyRoomManager's canvas.
		/// </summary>
		private void ShowModal(string locationName, int cost, string accept, string cancel, string title, string message, string cancelAudioKey, string acceptAudioKey, Action acceptCallback, Action cancelCallback)
		{
			SpendTicketsModal.SpendTicketsParameters parameters = new SpendTicketsModal.SpendTicketsParameters ();
			parameters.acceptButtonText = accept;
			parameters.cancelButtonText = cancel;
			parameters.m_title = title;
			parameters.m_message = message;
			parameters.acceptAudioId = acceptAudioKey;
			parameters.cancelAudioId = cancelAudioKey;
			parameters.m_acceptCallback = acceptCallback;
			parameters.m_cancelCallback = cancelCallback;
			parameters.ticketCost = cost;
			parameters.itemName = locationName;
			parameters.image = this.layerLocation.ImageGetSprite ();
			SpendTicketsModal modal = SpendTicketsModal.Create ((RectTransform)MyRoomManager.Instance.canvas.transform, parameters);
			modal.Show ();
		}

		/// <summary>
		/// A DOTween sequence fires AudioPlayRoomNameDelay after delay seconds, or at once with the
		/// default of 0.
		/// </summary>
		public void AudioPlayRoomName(float delay = 0f)
		{
			Sequence sequence = DOTween.Sequence ();
			sequence.InsertCallback (delay, this.AudioPlayRoomNameDelay);
			sequence.Play();
		}

		/// <summary>
		/// Skipped while InputManager reports IsProcess. Otherwise it loads the room name audio
		/// under the location's name.
		/// </summary>
		public void AudioPlayRoomNameDelay()
		{
			if (InputManager.Instance.IsProcess ()) {
				return;
			}

			MLocation location = MyRoomManager.Instance.model.LocationGet (this.roomId);

			this.LoadAudio (location.name, location.roomNameAudioPath);
		}

		public bool IsAcquired()
		{
			MLocation location = MyRoomManager.Instance.model.LocationGet (this.roomId);
			return location.acquired;
		}

		/// <summary>
		/// The clip URL is the CDN content root, a slash, then partialUri. For example, a root R
		/// and partialUri a/b.mp3 give R/a/b.mp3. PlayAudio runs when preloading finishes.
		/// </summary>
		public void LoadAudio(string id, string partialUri)
		{
			SoundConfigParamObject paramObject = new SoundConfigParamObject ();
			paramObject.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + "/" + partialUri;
			paramObject.m_uniqueId = id;
			paramObject.m_isPlayOnAwake = true;
			paramObject.m_groupType = AudioGroupType.EFFECT_AUDIO;

			UnityAudioPlayerController.instance.PreloadSound (paramObject, this.PlayAudio, 0);
		}

		/// <summary>
		/// A failed preload plays nothing. On success, every other sound is stopped before this
		/// clip plays.
		/// </summary>
		public void PlayAudio(bool success, string id)
		{
			if (!success) {
				return;
			}

			UnityAudioPlayerController.instance.StopAllSounds (false);
			UnityAudioPlayerController.instance.PlaySoundById (id);
		}

		private void OnItemRemoveComplete(CYDAVIKWebServicesResponse<SaveItemStatePayload> payload)
		{

		}

		private void OnItemRemoveFailure()
		{

		}

		private void OnItemRemoveTimeout()
		{

		}

		/// <summary>
		/// Hides the indicator only when no registered object remains.
		/// </summary>
		public void LoadingCheck()
		{
			if (this.loadingRegistry.Count > 0) {
				return;
			}

			this.LoadComplete ();
		}

		/// <summary>
		/// Registering the same object twice has no effect.
		/// </summary>
		public void LoadingRegister(UnityEngine.Object register_object)
		{
			if (this.loadingRegistry.Contains (register_object)) {
				return;
			}
			
			this.loadingRegistry.Add (register_object);
		}

		/// <summary>
		/// Objects that were never registered are ignored. Removing the last one hides the
		/// indicator through LoadingCheck.
		/// </summary>
		public void LoadingUnregister(UnityEngine.Object register_object)
		{
			if (!this.loadingRegistry.Contains (register_object)) {
				return;
			}

			this.loadingRegistry.Remove (register_object);
			this.LoadingCheck ();
		}

		public void LoadingIndicatorSet(bool enable)
		{
			this.loadingIndicator.SetActive (enable);
		}

		public long LocationIdGet()
		{
			return this.roomId;
		}

		public RectTransform RectTransformGet()
		{
			return this.rectTransform;
		}

		/// <summary>
		/// Fades over 0.5 seconds. It does nothing when no avatar is loaded.
		/// </summary>
		public void AvatarFadeIn()
		{
			float duration = 0.5f;

			if (this.roomAvatar != null) {
				this.roomAvatar.FadeIn (duration);
			}
		}

		public void AvatarFadeOut()
		{
			float duration = 0.5f;

			if (this.roomAvatar != null) {
				this.roomAvatar.FadeOut (duration);
			}
		}

		/// <summary>
		/// Hides the avatar at once without a fade. It does nothing when no avatar is loaded.
		/// </summary>
		public void AvatarHide()
		{
			if (this.roomAvatar != null) {
				this.roomAvatar.Hide ();
			}
		}
	}
}
