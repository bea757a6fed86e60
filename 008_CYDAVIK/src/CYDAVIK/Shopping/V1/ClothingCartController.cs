/*
 * Runs a clothing store cart: it keeps the chosen item SKUs in the model, routes each unowned item
 * to a ticket controller for its category, and draws a layered avatar preview from downloaded
 * textures. Setup builds the tickets, wires the buttons, then asks the API for the avatar and
 * falls back to platform-store defaults, records each layer's starting SKU and downloads the
 * layers. Adding or removing an item updates the cart list, the ticket and the avatar layer data,
 * then downloads again. A successful download redraws the images and runs CartReconciliation,
 * which drops cart items the avatar no longer wears and refreshes the buy button and tickets.
 * Around these downloads the input manager holds PROCESS_AVATAR_UPDATE, and item edits, resets and
 * buy-now clicks return early while a process is active.
 */
using System;
using CYDAVIK.Avatar.V1.Interface;
using DG.Tweening;
using global::Store.Payloads;
using global::Store.Payloads.Interface;
using CYDAVIK.Avatar.V1.Interface;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Store.Interface;
using CYDAVIK.Avatar.V1;
using CYDAVIK.Shopping.V1.Interface;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ionic.Zlib;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// T fixes the view type, so View exposes the ticket objects, the buy-now and refresh buttons
    /// and the avatar spot that this controller drives.
    /// </summary>
    public class ClothingCartController<T> : GenericCartController<T>, IClothingCartController where T : IClothingCartView
    {
        // Injections

        [Inject] protected IClothingWebServicesProvider _webService;
        /// <summary>
        /// Builds one ticket controller per ticket object in the view, each created with this
        /// controller as its second argument.
        /// </summary>
        [Inject] protected IClothingCartTicketFactory _ticketFactory;
		
		// Process Constants

		protected const string PROCESS_AVATAR_UPDATE = "PROCESS_AVATAR_UPDATE";

		// Keys Constants

        protected const string KEY_TICKET_TOTAL_PRICE = "TICKET_TOTAL_PRICE";

		// Animator Constants

        protected const string ANIM_TOTAL_TICKET_OPEN = "TotalTicketOpen";
		protected const string ANIM_TOTAL_TICKET_SWITCH = "TotalTicketSwitch";
		
		// Variables

        protected IClothingCartTicketController ticketBottom;
        protected IClothingCartTicketController ticketGlasses;
        protected IClothingCartTicketController ticketHair;
        protected IClothingCartTicketController ticketJacket;
        protected IClothingCartTicketController ticketLeggings;
        protected IClothingCartTicketController ticketShoes;
        protected IClothingCartTicketController ticketSkintones;
        protected IClothingCartTicketController ticketSocks;
        protected IClothingCartTicketController ticketTops;
        /// <summary>
        /// Maps an AvatarLayers name to the ticket controller for that category; several names
        /// share one ticket, so shirts, both earrings and the hat mask all land on ticketTops.
        /// Lookups use item.category.Type, so a type that is not one of the keys throws
        /// KeyNotFoundException.
        /// </summary>
        protected Dictionary<string, IClothingCartTicketController> ticketControllers;

        /// <summary>
        /// Set by each add; CartReset does nothing until it is true and clears it before doing any
        /// work.
        /// </summary>
        private bool isCartDirty = false;

        public ClothingCartController()
        {
        }

        /// <summary>
        /// Narrows the base Model with as, which gives null when Model is not an
        /// IClothingCartModel; callers use the result without a check, so the model must implement
        /// that interface.
        /// </summary>
        IClothingCartModel GetModel()
        {
            var model = Model as IClothingCartModel;
			if (model == null && Model == null)
			{
			}
            return model;
        }

        /// <summary>
        /// Like GetModel, these accessors narrow a base-class service with as and return null when
        /// the type does not match.
        /// </summary>
        IClothingAPIService GetApiService()
        {
            var service = _apiService as IClothingAPIService;
            if (service == null)
            {
            }

            return service;
        }

        IClothingAnalyticsService GetAnalyticsService()
        {
            var service = _analyticsService as IClothingAnalyticsService;
            if (service == null)
            {
            }

            return service;
        }

        IClothingStoreConstants GetConstants()
        {
            var constants = _constants as IClothingStoreConstants;
            if (constants == null)
            {
            }

            return constants;
        }

        IClothingModalService GetModalService()
        {
            var service = _modalService as IClothingModalService;
            if (service == null)
            {
            }

            return service;
        }

        /**
		 * Destructor.
		 */
        ~ClothingCartController()
        {
        }

        /**
		 * On View Setup.
		 */
        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
        }

        /**
		 * Setup sets up the tickets, buttons and avatar.
		 */
        protected override void Setup()
        {
            // Tickets must exist before the avatar loads, because the first download ends in
            // CartReconciliation, which uses ticketControllers and the ticket fields.
            SetupTickets();
            SetupButtons();
            SetupAvatar();
        }

		/**
		 * Buy button check.
		 */
		protected void BuyButtonCheck()
		{
			// The button shows when at least one cart item is unowned; for example, [owned,
			// unowned] shows it, while [owned, owned] or an empty cart hides it.
			bool isBuyButtonVisible = false;

			for (int i = 0, e = GetModel ().items.Count; i < e; i++) 
			{
				if (!GetModel ().items [i].isOwned)
				{
					isBuyButtonVisible = true;
					break;
				}
			}

			if (isBuyButtonVisible) 
			{
				BuyButtonShow ();
			}
			else 
			{
				BuyButtonHide ();
			}
		}
		
		/**
		 * Show buy button.
		 */
		protected void BuyButtonShow()
		{
            // The first show activates the button and plays the open animation; if it is already
            // active, only the update animation plays.
            if (!View.BuyNow.gameObject.activeInHierarchy)
            {
                View.BuyNow.gameObject.SetActive(true);
                View.BuyNowAnimationController.OpenCart(null);
            }
            else 
            {
                View.BuyNowAnimationController.UpdateCart(null);
            }
		}

        /**
		 * Hide buy button.
		 */
		protected void BuyButtonHide()
		{
			if (View.BuyNow.gameObject.activeInHierarchy)
			{
				// The button is deactivated in OnBuyNowClosed after the close animation ends, so
				// it stays visible while it animates out.
				View.BuyNowAnimationController.CloseCart(OnBuyNowClosed);
			}
		}
		
		/**
		 * On buy now closed.
		 */
		private void OnBuyNowClosed()
		{
			View.BuyNow.gameObject.SetActive (false);
		}
		
		/**
		 * Updates the cart contents for dirty cart state.
		 */
		protected void CartReset()
		{
			// Returns when nothing was added since the last reset.
			if (!isCartDirty) 
			{
				return;
			}
			
			// The flag is cleared before the process check, so a reset that is blocked by a
			// running process is dropped until another add marks the cart dirty.
			isCartDirty = false;
			
			if (_inputManger.IsProcess())
			{
				return;
			}

			AvatarProcessRegister ();

			CartEmpty();
			
			// Rebuilds the layers from the stored avatarPayload and selects the recorded default
			// SKUs again, which returns the preview to the avatar as first loaded.
			GetModel ().avatarLayerData = GetModel ().avatarLayerMaker.GetAvatar (GetModel ().avatarPayload.GetAvatarPayload());
			SelectAvatarDefaultSkus ();
			
			// The process set by AvatarProcessRegister above is released by AvatarDownloadSuccess
			// or AvatarDownloadFail.
			GetModel ().avatarLayerData.DownloadAll (AvatarDownloadSuccess, AvatarDownloadFail);
		}
		
		/**
		 * Overridden abstract method for CartControllerInterface.
		 */
		protected override bool CartItemAdd (IItemSku itemSku)
		{
			bool bIsItemAdded = false;

			// A duplicate is not added and gets no ticket entry, but it still marks the cart
			// dirty; the return value is true only for a new item.
			if (!GetModel ().items.Contains (itemSku))
			{
				GetModel ().items.Add (itemSku);
				bIsItemAdded = true;

				TicketItemAdd(itemSku);
			}

			isCartDirty = true;

			return bIsItemAdded;
		}
		
		/**
		 * Ticket controller for item sku added.
		 */
		protected void TicketItemAdd (IItemSku itemSku)
		{
			// Owned items have nothing to pay, so they never reach a ticket.
			if (!itemSku.isOwned)
			{
				var category = itemSku.item.category.Type;
				ticketControllers [category].ItemSkuAdd (itemSku);
			}

			isCartDirty = true;
		}
		
		/**
		 * Overridden abstract method for CartControllerInterface.
		 */
		protected override void CartItemRemove (IItemSku itemSku)
		{
			// The ticket removal runs even when the item is not in the list, and whatever its
			// owned state.
			if (GetModel ().items.Contains (itemSku))
			{
				GetModel ().items.Remove (itemSku);
			}

			TicketItemRemove (itemSku);
		}
		
		/**
		 * Ticket controller for item sku removed.
		 */
		protected void TicketItemRemove (IItemSku itemSku)
		{
			var category = itemSku.item.category.Type;
			ticketControllers [category].ItemSkuRemove (itemSku);
		}

		/**
		 * Cart reconciliation for the avatar.
		 */
		protected override void CartReconciliation()
		{
			// Walks the cart backwards so that removing an item does not shift the indices still
			// to be visited. Each cart SKU is compared with the SKU of every layer in itemOrder,
			// and an item not found is removed; for example, cart [A, B] with layers showing A and
			// C removes B.
			var count = GetModel ().avatarLayerData.itemOrder.Count;
			var itemCount = GetModel ().items.Count;

			for (var itemIndex = itemCount - 1; itemIndex >= 0; -- itemIndex) 
			{
				var itemSku = GetModel ().items[itemIndex].sku;
				
				var isItemFound = false;
				
				for (var dataIndex = 0; dataIndex < count; ++dataIndex)
				{
					var dataForIndex = GetModel ().avatarLayerData.itemOrder [dataIndex];
					// itemOrder holds keys into items, so each entry is looked up before its SKU
					// is compared.
					if (itemSku == GetModel ().avatarLayerData.items [dataForIndex].avatarItem.sku)
					{
						isItemFound = true;
						break;
					}
				}
				
				if (!isItemFound)
				{
					CartItemRemove (GetModel ().items [itemIndex]);
				}
			}
			
			// Runs after every removal, so the content, the buy button and the tickets reflect the
			// reconciled list.
			CartContentUpdate ();
			BuyButtonCheck ();
			TicketCheck ();
		}
		
		/**
		 * Scans each ticket checking the current visuals of the ticket.
		 */
		protected void TicketCheck()
		{				
			// The null checks let this run before SetupTickets or after CleanUp without throwing.
			if (ticketBottom != null) 
			{
				ticketBottom.TicketUpdate ();
			}
			
			if (ticketGlasses != null) 
			{
				ticketGlasses.TicketUpdate ();
			}
			
			if (ticketHair != null) 
			{
				ticketHair.TicketUpdate ();
			}
			
			if (ticketJacket != null) 
			{
				ticketJacket.TicketUpdate ();
			}
			
			if (ticketLeggings != null) 
			{
				ticketLeggings.TicketUpdate ();
			}
			
			if (ticketShoes != null) 
			{
				ticketShoes.TicketUpdate ();
			}
			
			if (ticketSkintones != null) 
			{
				ticketSkintones.TicketUpdate ();
			}
			
			if (ticketSocks != null) 
			{
				ticketSocks.TicketUpdate ();
			}

			if (ticketTops != null) 
			{
				ticketTops.TicketUpdate ();
			}


		}
		
		/**
		 * Clean up for this instance.
		 */
		protected override void CleanUp()
		{
			// Runs the base cleanup first, then drops the tickets and the map, then detaches every
			// handler attached in SetupButtons.
			base.CleanUp ();
			
			//  Ticket actions

			if (ticketBottom != null)
			{
				ticketBottom = null;
			}
			
			if (ticketGlasses != null)
			{
				ticketGlasses = null;
			}
			
			if (ticketHair != null)
			{
				ticketHair = null;
			}
			
			if (ticketJacket != null)
			{
				ticketJacket = null;
			}
			
			if (ticketLeggings != null)
			{
				ticketLeggings = null;
			}
			
			if (ticketShoes != null)
			{
				ticketShoes = null;
			}
			
			if (ticketSkintones != null)
			{
				ticketSkintones = null;
			}
			
			if (ticketSocks != null)
			{
				ticketSocks = null;
			}
			
			if (ticketTops != null)
			{
				ticketTops = null;
			}
			
			ticketControllers.Clear ();
			ticketControllers = null;
			
			// Buttons
			
			View.ButtonBuyNow.OnClick -= ButtonBuyNowClick;
			View.ButtonBuyNow.OnHold -= ButtonBuyNowHold;
			
			// These mirror the subscriptions in SetupButtons; a handler added there and not
			// removed here would keep the view calling into this controller.
			View.ButtonTicketBottoms.OnClick -= ButtonTicketBottomsClick;
			View.ButtonTicketGlasses.OnClick -= ButtonTicketGlassesClick;
			View.ButtonTicketHair.OnClick -= ButtonTicketHairClick;
			View.ButtonTicketJacket.OnClick -= ButtonTicketJacketClick;
			View.ButtonTicketLeggings.OnClick -= ButtonTicketLeggingsClick;
			View.ButtonTicketShoes.OnClick -= ButtonTicketShoesClick;
			View.ButtonTicketSkintones.OnClick -= ButtonTicketSkintonesClick;
			View.ButtonTicketSocks.OnClick -= ButtonTicketSocksClick;
			View.ButtonTicketTops.OnClick -= ButtonTicketTopsClick;
			
			View.ButtonRefresh.OnClick -= ButtonRefreshClick;
			View.ButtonRefresh.OnHold -= ButtonRefreshHold;
			
			// Services

			_webService = null;
			_ticketFactory = null;
		}

		/**
		 * On ticket bottom's click.
		 */
		protected virtual void ButtonTicketBottomsClick()
		{
			// Each ticket click sends the same outfit-ticket analytics event, then asks that
			// category's ticket to buy its items.
			GetAnalyticsService().SendClickOutfitTicket();
            ticketBottom.Purchase();
		}

		/**
		 * On ticket glass's click.
		 */
		protected virtual void ButtonTicketGlassesClick()
		{
			GetAnalyticsService().SendClickOutfitTicket();
			ticketGlasses.Purchase();
		}

		/**
		 * On ticket hair's click.
		 */
		protected virtual void ButtonTicketHairClick()
		{
			GetAnalyticsService().SendClickOutfitTicket();
			ticketHair.Purchase();
		}

		/**
		 * On ticket jacket's click.
		 */
		protected virtual void ButtonTicketJacketClick()
		{
			GetAnalyticsService().SendClickOutfitTicket();
			ticketJacket.Purchase();
		}

		/**
		 * On ticket leggings's click.
		 */
		protected virtual void ButtonTicketLeggingsClick()
		{
			GetAnalyticsService().SendClickOutfitTicket();
			ticketLeggings.Purchase();
		}

		/**
		 * On ticket shoes's click.
		 */
		protected virtual void ButtonTicketShoesClick()
		{
			GetAnalyticsService().SendClickOutfitTicket();
			ticketShoes.Purchase();
		}

		/**
		 * On ticket skintones's click.
		 */
		protected virtual void ButtonTicketSkintonesClick()
		{
			GetAnalyticsService().SendClickOutfitTicket();
			ticketSkintones.Purchase();
		}

		/**
		 * On ticket socks's click.
		 */
		protected virtual void ButtonTicketSocksClick()
		{
			GetAnalyticsService().SendClickOutfitTicket();
			ticketSocks.Purchase();
		}

		/**
		 * On ticket tops's click.
		 */
		protected virtual void ButtonTicketTopsClick()
		{
			GetAnalyticsService().SendClickOutfitTicket();
			ticketTops.Purchase();
		}

		/**
		 * On buy now's click.
		 */
		protected virtual void ButtonBuyNowClick()
		{
			// Uses the base Model's list; an empty cart, or a running avatar process, makes the
			// click do nothing.
			if (Model.items.Count > 0)
			{
				if (_inputManger.IsProcess())
				{
					return;
				}

                // Hide cart.

                if (OnCartInteraction != null)
                {
                    OnCartInteraction();
                }

				GetAnalyticsService().SendClickCartBuyNow();
					
				// Splits the cart into items the user already owns and items that cost tickets.
				var itemSkusCharged = new List<IItemSku>();
				var itemSkusOwned = new List<IItemSku>();
					
				for (int i = 0, e = GetModel ().items.Count; i < e; i++) 
				{
					var itemSku = GetModel ().items[i];
				
					if (itemSku.isOwned)
					{
						itemSkusOwned.Add(itemSku);
					}
					else 
					{
						itemSkusCharged.Add(itemSku);
					}
				}
					
				// Only charged items count; for example, charged items costing 30 and 50 total 80,
				// and a user holding 70 points gets the insufficient-tickets modal.
				var totalTickets = 0;
					
				for (int i = 0; i < itemSkusCharged.Count; i++) 
				{
					totalTickets += itemSkusCharged [i].item.tickets;
				}
					
				var ticketCount = (int)_userDataService.GetCurrentUser().m_points;
				// A cart that holds only owned items opens no modal.
				if (itemSkusCharged.Count > 0)
				{
					if (totalTickets > ticketCount)
					{
						GetModalService().ShowInsufficientTickets(itemSkusCharged, ticketCount, OnInsufficientTicketsClose, OnInsufficientTicketsEarnTickets, null);
					} 
					else 
					{
						// This assigns the same list object, so owned items are appended to
						// itemSkusCharged itself.
						var itemSkus = itemSkusCharged;
		
						for (var i = 0; i < itemSkusOwned.Count; i++) 
						{
							itemSkus.Add(itemSkusOwned[i]);
						}
					
						// For each entry in the stored avatar payload, removes the cart item whose
						// SKU matches it, so items the avatar already wore are left out of the
						// confirmation; removing an item that is not in the list changes nothing.
						for (int i = 0, e = GetModel().avatarPayload.GetAvatarPayload().GetAvatarPayload().Count; i < e; i++) 
						{
							for (int j = Model.items.Count - 1; j >=0 ; j-- )
							{
								if (GetModel().avatarPayload.GetAvatarPayload().GetAvatarPayload()[i].GetSku() == Model.items[j].sku)
								{
									itemSkus.Remove(GetModel().items[j]);
								}
							}
						}
					
						// One remaining item opens the single-item variant confirmation with the
						// single-item callbacks; any other count, zero included, opens the cart
						// confirmation.
						if (itemSkus.Count == 1) 
						{
							GetModalService().ShowPurchaseItemVariantsConfirmation(itemSkus, OnCartPurchaseAccept, OnSingleItemPurchaseCancel, OnSingleItemPurchaseClose, OnCartPurchaseConfirmationItemRemoved, null, true);
						}
						else
						{
							GetModalService().ShowCartPurchaseConfirmation(itemSkus, OnCartPurchaseAccept, OnCartPurchaseCancel, OnCartPurchaseConfirmationItemRemoved, null);
						}
					}
				}
			}
		}

		/**
		 * On buy now's hold.
		 */
		protected virtual void ButtonBuyNowHold()
		{
			// Looks up the buy-now sound id from the constants and plays it.
			var audioId = GetConstants().AudioId(GetConstants().AUDIO_ASSET_BUY_NOW); 
			_audioService.PlaySoundById (audioId, null, null, false);
		}

		/**
		 * On refresh's click.
		 */
		protected virtual void ButtonRefreshClick()
		{
			GetAnalyticsService().SendClickCartRefresh();
			// CartReset acts only when an add has marked the cart dirty since the last reset.
			CartReset();
		}

		/**
		 * On refresh's hold.
		 */
		protected virtual void ButtonRefreshHold()
		{
			
		}
		
		/// <summary>
		/// Adds to the cart list and ticket only; the avatar layers are not changed and nothing is
		/// downloaded.
		/// </summary>
		public void DefaultAvatarItemAdd (IItemSku itemSku)
		{
			CartItemAdd(itemSku);
		}

		/**
		 * Public interface for adding an item to the cart.
		 */ 
		public void AddItem (IItemSku itemSku)
		{
			// The avatar changes only when the item is new to the cart; an AvatarItem is built
			// from the SKU's image path, offset and hair flag and placed on the layer for its
			// category.
			var isItemAdded = CartItemAdd(itemSku);
			
			if (isItemAdded)
			{
				var layer = AvatarLayersUtil.LayerForType(itemSku.item.category.Type);
				
				var item = new AvatarItem();
				item.sku = itemSku.sku;
				item.itemId = itemSku.item.id;
				item.itemImagePath = itemSku.imagePath;
				item.offset = itemSku.offset;
				item.hasSpecialHair = itemSku.item.removeHair;

				// Before the first avatar load finishes there is no layer data, so only the cart
				// changes.
				if (GetModel ().avatarLayerData != null)
				{
					AvatarProcessRegister ();
					GetModel ().avatarLayerData.AddItem (layer, item);
					GetModel ().avatarLayerData.DownloadAll (AvatarDownloadSuccess, AvatarDownloadFail);
				}
			}
		}
		
		/**
		 * Interface Implementation - Item add.
		 */
		public override void ItemAdd(IItemSku itemSku)
		{
			// Edits are ignored while an avatar download is active.
			if (_inputManger.IsProcess())
			{
				return;
			}

			AddItem(itemSku);
		}
		
		/**
		 * Interface Implementation - Item remove.
		 */
		public override void ItemRemove(IItemSku itemSku)
		{
			if (_inputManger.IsProcess())
			{
				return;
			}

			var type = itemSku.item.category.Type;
			var layer = AvatarLayersUtil.LayerForType(type);

			// Returns -1 when the category has no recorded default.
			var sku = GetAvatarDefaultSku(itemSku.item.category.Type);

			// Hair and skin always show something, so removing one means going back to the
			// default: removing the default itself is ignored, otherwise the category selects the
			// default SKU before the layer is cleared.
			if (layer.Equals(AvatarLayers.HAIR) || layer.Equals(AvatarLayers.SKIN))
			{
				if (sku == itemSku.sku)
				{
					return;
				}

				itemSku.item.category.SelectItemBySku(sku);
			}

			AvatarProcessRegister ();
			
			CartItemRemove(itemSku);
			
			// Clears the whole layer for the item's category, then downloads so the preview is
			// redrawn.
			GetModel ().avatarLayerData.RemoveItem(layer);
			GetModel ().avatarLayerData.DownloadAll (AvatarDownloadSuccess, AvatarDownloadFail);
		}
		
		/**
		 * Avatar update for payload based avatar data.
		 */
		protected virtual void SetupAvatar()
		{
			// Static defaults are written before the API request is sent.
			SetupAvatarDefaults();
			SetupAvatarPayload();
		}

		/*
		* Allows for static avatar defaults via data Json and [default-values] within the configuration.
		*/
		protected virtual void SetupAvatarDefaults()
		{
			// Each missing piece of config returns silently and leaves the existing AvatarDefaults
			// values as they are.
			if (_config == null)
			{
				return;
			}

			if (_config.platformStorePayload == null)
			{
				return;
			}

			var platformStore = _config.platformStorePayload as IClothingPlatformStorePayload;
			var avatarDefaultInfoPayload = platformStore.AvatarDefaultInfoGet();

			if (avatarDefaultInfoPayload == null)
			{
				return;
			}

			var payload = avatarDefaultInfoPayload.GetAvatarPayload();

			if (payload == null)
			{
				return;
			}

			// AvatarDefaults is written through its type name, so these pants and shirt values are
			// shared by every user of that class.
			if (payload.m_pants != null)
			{
				AvatarDefaults.PANTS_IMAGE_PATH = payload.m_pants.GetPath();
				AvatarDefaults.PANTS_OFFSET = payload.m_pants.GetOffset();
				AvatarDefaults.PANTS_PIVOT = payload.m_pants.GetPivot();
			}

			if (payload.m_shirt != null)
			{
				AvatarDefaults.SHIRT_IMAGE_PATH = payload.m_shirt.GetPath();
				AvatarDefaults.SHIRT_OFFSET = payload.m_shirt.GetOffset();
				AvatarDefaults.SHIRT_PIVOT = payload.m_shirt.GetPivot();
			}
		}
		
		/*
		 * Avatar update sending payload to the API.
		 */
		protected virtual void SetupAvatarPayload()
		{
			// A new layer maker is created before the request, because each callback uses it to
			// build the layer data.
			GetModel ().avatarLayerMaker = new AvatarLayerMaker(_webService);
			
			GetApiService().GetAvatarInfo(SetupAvatarPayloadSuccess, SetupAvatarPayloadFail, SetupAvatarPayloadTimeout);
		}
		
		/**
		 * Store fail will default the avatar data utilizing default values.
		 */
		protected virtual void SetupAvatarPayloadFail()
		{
			// On failure the platform-store defaults become the avatar, and the load continues as
			// it does on success.
			var payload = SetupAvatarPayloadDefault();
			GetModel ().avatarLayerData = GetModel ().avatarLayerMaker.GetAvatar (payload);
			SetupAvatarPayloadProcess();
		}
		
		/**
		 * Store timeout not currently handled and is a dead-end.
		 */
		protected virtual void SetupAvatarPayloadTimeout()
		{
		}
		
		/**
		 * Store success will setup a avatar from payload.
		 */
		protected virtual void SetupAvatarPayloadSuccess(IAvatarInfoPayload payload)
		{
			// When the API payload has no avatar data, SetupAvatarPayloadDefault replaces
			// avatarPayload with the platform default, so a later CartReset rebuilds from that
			// default.
			GetModel().avatarPayload = payload;
			
			var data = GetModel().avatarPayload.GetAvatarPayload();
			
			if (data == null)
			{
				data = SetupAvatarPayloadDefault();
			}
			
			GetModel().avatarLayerData = GetModel ().avatarLayerMaker.GetAvatar (data);
			SetupAvatarPayloadProcess();
		}
		
		/**
		 * Avatar handling - success.
		 */
		protected virtual void SetupAvatarPayloadProcess()
		{
			// Defaults are recorded from the freshly built layers before any cart change, then
			// selected, then downloaded.
			SetupAvatarDefaultSkus();
			SelectAvatarDefaultSkus ();
			SetupAvatarPayloadDownload();
		}
		
		/**
		 * Setups a default avatar from platform store
		     * defaults.
		 */
		protected virtual AvatarItemsPayload SetupAvatarPayloadDefault()
		{
			// Also stores the default payload as the model's avatarPayload, which CartReset and
			// ButtonBuyNowClick read later.
			var platformStore = _config.platformStorePayload as IClothingPlatformStorePayload;
			GetModel().avatarPayload = platformStore.AvatarDefaultInfoGet ();
			
			var data = GetModel().avatarPayload.GetAvatarPayload();
			
			return data;
		}

		/**
		 * Selects avatar defaults and updates the buttons for the avatar.
		 */
		protected virtual void SelectAvatarDefaultSkus()
		{
			// Passes each recorded layer name and its SKU to SelectItemSku.
			foreach (var current in GetModel().avatarDefaultSkus) 
			{
				var name = current.Key;
				var sku = current.Value;
				
				SelectItemSku(name, sku);
			}
		}

		/**
		 * Retrieves avatar default sku.
		     */
		public long GetAvatarDefaultSku(string categoryType)
		{
			// Keys are AvatarLayers names and are matched against category type strings, the same
			// scheme ticketControllers uses.
			var avatarDefaultSkus = GetModel().avatarDefaultSkus;
			
			var outSku = (long)-1;
			if (avatarDefaultSkus.ContainsKey(categoryType))
			{
				outSku = avatarDefaultSkus[categoryType];
			}

			return outSku;
		}

		/**
		 * Avatar defaults are setup for use with the selection of avatar defaults.
		 */
		protected virtual void SetupAvatarDefaultSkus()
		{
			// The keys are copied into a list before the loop reads them.
			var current = new List<AvatarLayers>(GetModel().avatarLayerData.items.Keys);
			var currentLength = current.Count;
			
			for (var i = 0; i < currentLength; ++i)
			{
				var layer = current[i];
				var itemData = GetModel().avatarLayerData.items[layer];
				// The enum name becomes the key, matching the keys used by ticketControllers and
				// GetAvatarDefaultSku.
				var type = layer.ToString();
				
				// A layer without an item gets no default. Dictionary.Add throws on a duplicate
				// key, so these names must not already be in avatarDefaultSkus.
				if (itemData.avatarItem != null)
				{
					var sku = itemData.avatarItem.sku;

					GetModel().avatarDefaultSkus.Add(type, sku);
				}
			}
		}
		
		/**
		 * Downloads items from the avatar layer data.
		 */
		protected virtual void SetupAvatarPayloadDownload()
		{
			// After a timeout no layer data exists, so nothing is downloaded.
			if (GetModel ().avatarLayerData == null) 
			{
				return;
			}
			
			// Success goes through AvatarDownloadSuccess, so the first load redraws and reconciles
			// exactly like later downloads.
			GetModel ().avatarLayerData.DownloadAll(SetupAvatarPayloadDownloadSuccess, SetupAvatarPayloadDownloadFail);
		}
		
		/**
		 * Downloading of avatar layer data process success.
		 */
		protected virtual void SetupAvatarPayloadDownloadSuccess(AvatarLayerData data)
		{			
			AvatarDownloadSuccess (data);
		}
		
		/**
		 * Downloading of avatar layer data process fail.
		 */
		protected virtual void SetupAvatarPayloadDownloadFail()
		{	
		}

		/**
		 * Buttons are setup. 
		     */
		protected virtual void SetupButtons()
		{
			// Only buy-now and refresh get a hold handler; each ticket button reacts to clicks
			// only.
			View.ButtonBuyNow = _buttonFactory.Create(View.BuyNow.gameObject);
			View.ButtonBuyNow.OnClick += ButtonBuyNowClick;
			View.ButtonBuyNow.OnHold += ButtonBuyNowHold;

			View.ButtonTicketBottoms = _buttonFactory.Create(View.TicketBottoms);
			View.ButtonTicketBottoms.OnClick += ButtonTicketBottomsClick;
			
			View.ButtonTicketGlasses = _buttonFactory.Create(View.TicketGlasses);
			View.ButtonTicketGlasses.OnClick += ButtonTicketGlassesClick;
			
			View.ButtonTicketHair = _buttonFactory.Create(View.TicketHair);
			View.ButtonTicketHair.OnClick += ButtonTicketHairClick;
			
			View.ButtonTicketJacket = _buttonFactory.Create(View.TicketJacket);
			View.ButtonTicketJacket.OnClick += ButtonTicketJacketClick;
			
			View.ButtonTicketLeggings = _buttonFactory.Create(View.TicketLeggings);
			View.ButtonTicketLeggings.OnClick += ButtonTicketLeggingsClick;
			
			View.ButtonTicketShoes = _buttonFactory.Create(View.TicketShoes);
			View.ButtonTicketShoes.OnClick += ButtonTicketShoesClick;
			
			View.ButtonTicketSkintones = _buttonFactory.Create(View.TicketSkintones);
			View.ButtonTicketSkintones.OnClick += ButtonTicketSkintonesClick;
			
			View.ButtonTicketSocks = _buttonFactory.Create(View.TicketSocks);
			View.ButtonTicketSocks.OnClick += ButtonTicketSocksClick;
			
			View.ButtonTicketTops = _buttonFactory.Create(View.TicketTops);
			View.ButtonTicketTops.OnClick += ButtonTicketTopsClick;
			
			View.ButtonRefresh = _buttonFactory.Create(View.Refresh.gameObject);
			View.ButtonRefresh.OnClick += ButtonRefreshClick;
			View.ButtonRefresh.OnHold += ButtonRefreshHold;
		}
		

		/**
		 * Setup clothing ticket instances.
		 */
		protected virtual void SetupTickets()
		{
            // Each ticket is bound to its view object and owned by this controller.
            ticketBottom = _ticketFactory.Create(View.TicketBottoms, this);
            ticketGlasses = _ticketFactory.Create(View.TicketGlasses, this);
            ticketHair = _ticketFactory.Create(View.TicketHair, this);
            ticketJacket = _ticketFactory.Create(View.TicketJacket, this);
            ticketLeggings = _ticketFactory.Create(View.TicketLeggings, this);
            ticketShoes = _ticketFactory.Create(View.TicketShoes, this);
            ticketSkintones = _ticketFactory.Create(View.TicketSkintones, this);
            ticketSocks = _ticketFactory.Create(View.TicketSocks, this);
            ticketTops = _ticketFactory.Create(View.TicketTops, this);
            
			// For example, an item whose category type is "AvatarEarringL" is routed to
			// ticketTops, and "AvatarLayerHat" is routed to ticketJacket.
			ticketControllers = new Dictionary<string, IClothingCartTicketController>();
			ticketControllers.Add (AvatarLayers.PANTS.ToString(), ticketBottom);
			ticketControllers.Add (AvatarLayers.GLASSES.ToString(), ticketGlasses);
			ticketControllers.Add (AvatarLayers.HAIR.ToString(), ticketHair);
			ticketControllers.Add (AvatarLayers.JACKET.ToString(), ticketJacket);
			ticketControllers.Add (AvatarLayers.LEGGINGS.ToString(), ticketLeggings);
			ticketControllers.Add (AvatarLayers.SHOES.ToString(), ticketShoes);
			ticketControllers.Add (AvatarLayers.SKIN.ToString(), ticketSkintones);
			ticketControllers.Add (AvatarLayers.SOCKS.ToString(), ticketSocks);
			ticketControllers.Add (AvatarLayers.SHIRT.ToString(), ticketTops);
			ticketControllers.Add (AvatarLayers.AvatarEarringL.ToString(), ticketTops);
			ticketControllers.Add (AvatarLayers.AvatarEarringR.ToString(), ticketTops);
			ticketControllers.Add (AvatarLayers.AvatarHatCustomMask.ToString(), ticketTops);
			ticketControllers.Add (AvatarLayers.AvatarLayerHat.ToString(), ticketJacket);
		}

		/** 
		 * Avatar action for failed downloading.
		 */
		protected virtual void AvatarDownloadFail()
		{
			// Releasing the process lets input through again even though the preview was not
			// updated.
			AvatarProcessRelease ();
		}
		
		/** 
		 * Avatar action for successful downloading.
		 */
		protected virtual void AvatarDownloadSuccess(AvatarLayerData data)
		{			
			// Stores the downloaded data first, because AvatarUpdate and the reconciliation it
			// runs read it from the model; the process is still held during reconciliation and is
			// released only afterward.
			GetModel ().avatarLayerData = data;
			
			AvatarUpdate ();	
			AvatarProcessRelease ();
		}
		
		/**
		 * Avatar spot images update.
		 */
		protected virtual void AvatarUpdate()
		{
			// Hides the avatar spot while its images are rebuilt, then shows it again at the end.
			View.AvatarSpot.enabled = false;
			View.AvatarSpot.gameObject.SetActive(false);
			
			var identifiers = GetModel().avatarLayerData.itemOrder;
			var layers = GetModel().avatarLayerData.items;
			var components = GetModel().avatarImages;
			
			var identifiersLength = identifiers.Count;
			var componentsLength = components.Count;
			
			var pivot = new Vector2(0.0f, 1.0f);
			var anchorMin = new Vector2(0.0f, 1.0f);
			var anchorMax = new Vector2(0.0f, 1.0f);
			
			// Images are reused by index and the pool only grows: with 5 layers and 7 images the
			// last 2 are disabled, and with 8 layers and 7 images one new Image is created.
			var maxCount = identifiersLength;
			if (componentsLength > maxCount) 
			{
				maxCount = componentsLength;
			}
			
			for (var i = 0; i < maxCount; ++i)
			{
				if (i >= components.Count)
				{
					var go = new GameObject();
					go.transform.parent = View.AvatarLayers;
					go.transform.localScale = Vector3.one;
					
					go.name = "Avatar Layer #" + i;
					
					var avatarComponent = go.AddComponent<Image>();
					// Pivot and anchors sit at the top-left (0, 1), so each layer is positioned
					// from the top-left corner of AvatarLayers.
					avatarComponent.rectTransform.pivot = pivot;
					
					avatarComponent.rectTransform.anchorMin = anchorMin;
					avatarComponent.rectTransform.anchorMax = anchorMax;
					avatarComponent.preserveAspect = true;
					
					components.Add(avatarComponent);
				}
				
				if (i >= identifiersLength)
				{
					components[i].sprite = null;
					components[i].enabled = false;
					components[i].gameObject.SetActive(false);
				} 
				else 
				{
					components[i].gameObject.SetActive(true);
					components[i].enabled = true;
					
					var identifier = identifiers[i];
					
					// The sprite covers the whole texture, and the image is sized to the texture's
					// pixel width and height.
					var rect = new Rect(0.0f, 0.0f, layers[identifier].texture.width, layers[identifier].texture.height);
					components[i].sprite = Sprite.Create(layers[identifier].texture, rect, pivot);
					
					var size = new Vector2();
					size.x = rect.width;
					size.y = rect.height;
					components[i].rectTransform.sizeDelta = size;
					
					var itemOffset = layers[identifier].avatarItem.offset;
					// UI anchored positions grow upward, so y is negated and a positive offset
					// moves the layer down from the top edge.
					itemOffset.y *= -1.0f;
					
					components[i].rectTransform.anchoredPosition = itemOffset;
				}
			}
			
			GetModel().avatarLayerData.CleanupItems ();
			
			View.AvatarSpot.gameObject.SetActive(true);
			
			// Each redraw ends with a reconciliation, so the cart always matches what the avatar
			// shows.
			CartReconciliation ();
		}
		
		/**
		 * Registers avatar processing start.
		 */
		protected void AvatarProcessRegister()
		{
			_inputManger.ProcessSet (PROCESS_AVATAR_UPDATE);
		}
		
		/**
		 * Releases avatar processing end.
		 */
		protected void AvatarProcessRelease()
		{
			_inputManger.ProcessRelease (PROCESS_AVATAR_UPDATE);
		}
		
		/**
		 * Purchases items success.
		 */
		protected override void PurchasesItemsSuccess(IBuyItemsPayload payload, List<IItemSku> itemSkus)
		{
			// Each bought item is marked owned, leaves its ticket, and its cost is subtracted; for
			// example, items costing 20 and 15 give a delta of -35, which is passed to
			// TicketsAdjust.
			var ticketsDelta = 0;
			var itemSkuCount = itemSkus.Count;
			
			// Several items send the outfit purchase event; exactly one sends the single-item
			// event.
			if (itemSkuCount > 1)
			{
				GetAnalyticsService().SendPurchaseOutfit (itemSkus);
			} else {
				GetAnalyticsService().SendPurchaseSingleItem (itemSkus [0]);
			}
			
			for (int i = 0; i < itemSkuCount; i++) 
			{
				itemSkus [i].isOwned = true;
				
				var type = itemSkus[i].item.category.Type;
				ticketControllers[type].ItemSkuRemove(itemSkus[i]);
				
				ticketsDelta -= itemSkus[i].item.tickets;
			}
			
			TicketsAdjust(ticketsDelta);
			
			// AddItem changes the avatar only when the item was not already in the cart list.
			if (itemSkuCount == 1) 
			{
				AddItem (itemSkus [0]);
			}

			CartReconciliation ();
			
			var audioId = GetConstants().AudioId(GetConstants().AUDIO_ASSET_PURCHASE_SUCCESS);
			_audioService.PlaySoundById(audioId, null, null, false);
			
			// The complete modal is shown from a coroutine started on the view.
			var waitCoroutine = WaitThenShowPurchaseCompleteModal(itemSkus);
			View.CoroutineStart(waitCoroutine);
		}
		
		protected override void OnPurchaseCompleteGoTo()
		{
			base.OnPurchaseCompleteGoTo ();
            
			// After the base handling, sends a navigation request to "MyAvatar".
			Transmitter.instance.Send(new NavigationEventRequestedSC("MyAvatar", null, false));
		}
		
		/**
		 * Purchases single item success.
		 */
		protected override void PurchasesSingleItemSuccess(IBuyItemsPayload payload, List<IItemSku> itemSkus)
		{
			// Does the same steps as the multi-item handler for the first SKU only, and always
			// sends the single-item analytics event.
			var currentSku = itemSkus[0];
			currentSku.isOwned = true;
			
			var type = currentSku.item.category.Type;
			ticketControllers[type].ItemSkuRemove(currentSku);
			
			var delta = currentSku.item.tickets;
			TicketsAdjust(-delta);
			
			GetAnalyticsService().SendPurchaseSingleItem(currentSku);
			AddItem(currentSku);
			CartReconciliation ();
			
			var audioId = GetConstants().AudioId(GetConstants().AUDIO_ASSET_PURCHASE_SUCCESS);
			_audioService.PlaySoundById(audioId, null, null, false);
			
			var waitCoroutine = WaitThenShowPurchaseCompleteModal(itemSkus);
			View.CoroutineStart(waitCoroutine);
		}
		
		/**
		 * Is item in cart or default?
		 */
		public bool isItemInCartOrDefault (IItem item)
		{
			// True when this exact item is in the cart. Otherwise, for hair or skin, it is also
			// true when the item's current SKU is the avatar default and no cart item shares its
			// category; for example, hair default 12 and current SKU 12 give true unless another
			// hair is in the cart.
			var avatarSku = GetAvatarDefaultSku(item.category.Type);
			
			var result = false;
			var resultForAlternativeCategoryType = false;
			
			var itemCategory = item.category;
			
			for (int i = 0; i < Model.items.Count; i++) 
			{
				var itemSku = Model.items[i];
				var itemForSku = itemSku.item;
				
				if (itemForSku == item)
				{
					result = true;
				}

				if (itemForSku.category.Equals(itemCategory))
				{
					resultForAlternativeCategoryType = true;
				}
			}

			var layer = AvatarLayersUtil.LayerForType(itemCategory.Type);
			if (!result)
			{
				if (layer.Equals(AvatarLayers.HAIR) || layer.Equals(AvatarLayers.SKIN))
				{
					if (avatarSku == item.skus[item.currentSku].sku && !resultForAlternativeCategoryType)
					{
						result = true;
					}
				}
			}
			
			return result;
		}
		
		// Cart Modal Interface.
		
		/**
		 * On purchase confirmation close.
		 */
		protected override void OnSingleItemPurchaseClose(IItemSku currentSku)
		{
			// If the item is still in the cart, ItemAdd is run again, which is skipped during a
			// process and only marks the cart dirty for an item already listed; otherwise the cart
			// is reconciled.
			if (isItemInCart(currentSku.item)) 
			{
				ItemAdd(currentSku);
			} 
			else 
			{
				CartReconciliation();
			}
		}
		
		/**
		 * On purchase confirmation accept.
		 */
		protected override void OnCartPurchaseAccept(List<IItemSku> itemSkus)
		{
			// A single item is put on the avatar and reconciled before the purchase; every count
			// then goes to PurchaseCart.
			if (itemSkus.Count == 1) 
			{
				AddItem (itemSkus [0]);
				CartReconciliation();
			}
			
			PurchaseCart();
		}
	}
}
