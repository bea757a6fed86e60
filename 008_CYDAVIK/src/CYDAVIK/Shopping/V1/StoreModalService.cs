/*
 * Builds and shows the store's modal dialogs. Each Show method sends a page-view analytics event
 * and resolves the parent transform through ParentCheck. It then fills a parameters object from
 * the injected constants (text and audio ids) together with the caller's items and callbacks,
 * creates the modal and calls Show on it. The injected services are passed straight into the modal
 * Create calls, so injection must finish before any Show method runs. Callers learn what the user
 * chose only through the Action callbacks they supply. CleanUp nulls five injected references,
 * after which every Show method throws at its first analytics call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Store.Interface;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.KrakenIoc.Core.V1;

namespace CYDAVIK.Shopping.V1
{
	public class StoreModalService : Interface.IStoreModalService
	{
        // property injection
        [Inject]
        protected IStoreConstants _constants;

        // property injection
        [Inject]
        protected IStoreAnalyticsService _analyticsService;

        // property injection
        [Inject]
        protected IStoreWebServicesProvider _webService;

        // property injection
        [Inject]
		protected Interface.IStoreImageService _imageService;

        // property injection
        [Inject]

        protected Interface.IStoreAudioService _audioService;

        // property injection
        [Inject]
        protected IUserDataService _userDataService;

        // property injection
        [Inject]
        protected IButtonFactory _buttonFactory;

        // property injection
        [Inject]
        protected IItemVariantSelectorFactory _variantSelectorFactory;

        // property injection
        [Inject]
        protected Interface.IStoreConfig _config;

        /// <summary>
        /// Fallback parent that ParentCheck uses whenever a Show method gets no parent; it is null
        /// if never set.
        /// </summary>
        public UnityEngine.Transform defaultParent
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the given parent, or defaultParent when the argument is null, so every modal
        /// shares one fallback attach point.
        /// </summary>
        protected UnityEngine.Transform ParentCheck(UnityEngine.Transform parent)
        {
            if (parent == null)
            {
                parent = defaultParent;
            }

            return parent;
        }

		public virtual void ShowItemOwned(Interface.IItemOwnedModalData data, UnityEngine.Transform parent = null)
		{
			_analyticsService.SendPageViewModalItemOwned();

            parent = ParentCheck(parent);
            // A fresh parameters object is built on every call, so nothing carries over between
            // modals.
            ItemOwnedModal.ItemOwnedParameters modalParameters = new ItemOwnedModal.ItemOwnedParameters();
            modalParameters.itemName = data.itemName;
			// Audio path is the CDN domain looked up with the GetCdnContentRootUrl key, then a
			// slash, then the item's relative path. For example, domain D and path a/b.ogg give
			// "D/a/b.ogg".
			modalParameters.itemAudioPath = _webService.GetDomainWithKey(_webService.GetCdnContentRootUrl) + "/" + data.itemAudioPath;
            modalParameters.itemImagePath = data.itemImagePath;
            modalParameters.m_title = _constants.MODAL_OWNED_ITEM_TITLE;
            modalParameters.m_message = _constants.MODAL_OWNED_ITEM_MESSAGE_TOP;
            modalParameters.messageBottom = _constants.MODAL_OWNED_ITEM_MESSAGE_BOTTOM;
            // Each audio constant is passed through AudioId before it is stored, the same pattern
            // every Show method follows.
            modalParameters.voAudioId = _constants.AudioId(_constants.AUDIO_VO_YOU_ALREADY_HAVE_ONE);
            modalParameters.m_acceptText = _constants.MODAL_ITEM_OWNED_ACCEPT_TEXT;
            modalParameters.acceptAudioId = _constants.AudioId(_constants.AUDIO_ASSET_ITEM_OWNED_ACCEPT);
            // The caller's accept and cancel callbacks go to the modal unchanged; this service
            // adds nothing around them.
            modalParameters.m_acceptCallback = data.m_acceptCallback;
            modalParameters.m_cancelText = _constants.MODAL_ITEM_OWNED_CANCEL_TEXT;
            modalParameters.cancelAudioId = _constants.AudioId(_constants.AUDIO_ASSET_ITEM_OWNED_CANCEL);
            modalParameters.m_cancelCallback = data.m_cancelCallback;

            var modalPrefab = ItemOwnedModal.Create(parent, modalParameters, _analyticsService, _imageService);
            modalPrefab.Show();
		}

        public virtual void ShowCartPurchaseConfirmation(List<IItemSku> cartItems, Action<List<IItemSku>> onSuccess, Action onCancel, Action<List<IItemSku>> onRemove = null, UnityEngine.Transform parent = null)
        {
            // Analytics splits carts with more than one item from single carts; an empty list
            // counts as single.
            if (cartItems.Count > 1)
            {
                _analyticsService.SendPageViewModalCartPurchase();
            }
            else
            {
                _analyticsService.SendPageViewModalCartPurchaseSingle();
            }

            parent = ParentCheck(parent);
            CartPurchaseConfirmationModal.CartPurchaseParameters cartPurchaseParameters = new CartPurchaseConfirmationModal.CartPurchaseParameters();
            
            // isSingle is true for zero or one item. One item picks the single message, the
            // single-item voice-over and the YES_CHECK_BUTTON accept text; three items pick the
            // plural versions.
            bool isSingle = cartItems.Count > 1 ? false : true;
            cartPurchaseParameters.m_isSingle = isSingle;

            cartPurchaseParameters.cartItems = cartItems;
            cartPurchaseParameters.m_title = _constants.MODAL_CART_PURCHASE_TITLE;
            cartPurchaseParameters.m_message = isSingle ? _constants.MODAL_CART_PURCHASE_MESSAGE_SINGLE : _constants.MODAL_CART_PURCHASE_MESSAGE;
            cartPurchaseParameters.ticketTotalMessage = _constants.MODAL_CART_PURCHASE_TOTAL;
            cartPurchaseParameters.m_acceptItemCallback = onSuccess;
            // onRemove may be null when the caller gives no remove handler; the modal receives it
            // as it is.
            cartPurchaseParameters.m_removeItemCallback = onRemove;
            cartPurchaseParameters.m_cancelCallback = onCancel;

            string showVOAssetPath = isSingle ? _constants.AUDIO_ASSET_BUY_SINGLE_ITEM : _constants.AUDIO_ASSET_BUY_MULTIPLE_ITEMS;
            cartPurchaseParameters.m_showVO = _constants.AudioId(showVOAssetPath);
            cartPurchaseParameters.m_acceptVO = _constants.AudioId(_constants.AUDIO_ASSET_YES);
            cartPurchaseParameters.m_cancelVO = _constants.AudioId(_constants.AUDIO_ASSET_NO);
            cartPurchaseParameters.m_removeVO = _constants.AudioId(_constants.AUDIO_ASSET_REMOVE);
            cartPurchaseParameters.m_removeSFX = _constants.AudioId(_constants.AUDIO_ASSET_REMOVE_EFFECT);

            cartPurchaseParameters.m_acceptText = isSingle ? _constants.MODAL_CART_PURCHASE_YES_CHECK_BUTTON : _constants.MODAL_CART_PURCHASE_YES_BUTTON;
            cartPurchaseParameters.m_cancelText = _constants.MODAL_CART_PURCHASE_NO_BUTTON;

            // Unlike the owned-item modal, this modal also receives the audio, user data and
            // button factory services.
            var modalPrefab = CartPurchaseConfirmationModal.Create(parent, cartPurchaseParameters, _analyticsService, _imageService, _audioService, _userDataService, _buttonFactory);
            modalPrefab.Show();
        }

        public virtual void ShowCartPurchaseComplete(List<IItemSku> purchasedItems, Action continueShopping, Action goToCallback, UnityEngine.Transform parent = null)
        {
            // Same split as the cart confirmation: two or more items send the plural page view.
            if (purchasedItems.Count > 1)
            {
                _analyticsService.SendPageViewModalPurchaseComplete();
            }
            else
            {
                _analyticsService.SendPageViewModalPurchaseCompleteSingle();
            }

            parent = ParentCheck(parent);
            PurchaseCompleteModal.PurchaseCompleteModalParameters modalParameters = new PurchaseCompleteModal.PurchaseCompleteModalParameters();
            modalParameters.itemsToShow = purchasedItems;
            modalParameters.m_title = _constants.MODAL_PURCHASE_COMPLETE_TITLE;
            // With three items, the plural message is formatted with {0} = 3; one item uses the
            // fixed singular text.
            modalParameters.m_message = purchasedItems.Count > 1 ? string.Format(_constants.MODAL_PURCHASE_COMPLETE_MESSAGE_PLURAL, purchasedItems.Count) : _constants.MODAL_PURCHASE_COMPLETE_MESSAGE_SINGULAR;
            modalParameters.ticketTotalMessage = _constants.MODAL_PURCHASE_COMPLETE_TOTAL;
            modalParameters.m_continueShoppingCallback = continueShopping;
            modalParameters.m_goToCallback = goToCallback;
            modalParameters.m_goToText = _constants.MODAL_PURCHASE_COMPLETE_GO_TO;
            modalParameters.m_continueShoppingText = _constants.MODAL_PURCHASE_COMPLETE_CONTINUE_SHOPPING;

            // The voice-over path comes from _config.platformStorePayload rather than from the
            // constants, so that payload must be set before this runs; the item count fills its
            // {0}.
            modalParameters.m_showVO = string.Format(_config.platformStorePayload.PathPurchaseComplete(), purchasedItems.Count);
            modalParameters.m_continueShoppingVO = _constants.AudioId(_constants.AUDIO_ASSET_CONTINUE_SHOPPING);
            modalParameters.m_goToVO = _constants.AudioId(_constants.AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO);
            modalParameters.audioTag = "StorePurchaseCompleteModalAudioTag";
            // The audio id encodes the item count, so three items give "purchase_complete_3".
            modalParameters.mainVOAudioID = "purchase_complete_" + purchasedItems.Count.ToString();

            var modalPrefab = PurchaseCompleteModal.Create(parent, modalParameters, _analyticsService, _imageService, _audioService);
            modalPrefab.Show();
        }

        public virtual void ShowInsufficientTickets(List<IItemSku> itemsToShow, int playerTickets, Action close, Action earnTickets, UnityEngine.Transform parent = null)
        {
            _analyticsService.SendPageViewModalInsufficientTickets();

            parent = ParentCheck(parent);
            InsufficientTicketsModal.InsufficientTicketsModalParameters modalParameters = new InsufficientTicketsModal.InsufficientTicketsModalParameters();

            // Total ticket price of all listed items, compared below with playerTickets to get the
            // shortfall.
            int ticketSum = 0;
            for (int i = 0; i < itemsToShow.Count; i++)
            {
                ticketSum += itemsToShow[i].item.tickets;
            }

            modalParameters.itemsToShow = itemsToShow;
            modalParameters.m_title = _constants.MODAL_INSUFFICIENT_TICKETS_TITLE;
            // A shortfall above one uses the plural message formatted with that number. For
            // example, items costing 30 and 25 tickets with 50 owned give a shortfall of 5. A
            // shortfall of 1, 0 or less uses the singular text.
            modalParameters.m_message = ticketSum - playerTickets > 1 ? string.Format(_constants.MODAL_INSUFFICIENT_TICKETS_MESSAGE_MULTIPLE_TICKETS, ticketSum - playerTickets) : _constants.MODAL_INSUFFICIENT_TICKETS_MESSAGE_SINGULAR_TICKET;
            modalParameters.ticketTotalMessage = _constants.MODAL_INSUFFICIENT_TICKETS_TOTAL;
            modalParameters.m_earnTicketsButtonCallback = earnTickets;
            modalParameters.m_closeButtonCallback = close;
            modalParameters.m_closeButtonText = _constants.MODAL_INSUFFICIENT_TICKETS_CLOSE;
            modalParameters.m_rightButtonText = _constants.MODAL_INSUFFICIENT_TICKETS_EARN_TICKETS;

            // The same shortfall fills the need-more-tickets voice-over path from the platform
            // store payload.
            modalParameters.m_showVO = string.Format(_config.platformStorePayload.PathNeedMoreTickets(), ticketSum - playerTickets);
            modalParameters.m_earnTicketsButtonVO = _constants.AudioId(_constants.AUDIO_ASSET_EARN_TICKETS);
            modalParameters.m_closeButtonVO = _constants.AudioId(_constants.AUDIO_ASSET_CLOSE);
            modalParameters.audioTag = "StoreInsufficientTicketsModalAudioTag";
            // The shortfall is appended directly, so 5 gives "insufficient_tickets5".
            modalParameters.mainVOAudioID = "insufficient_tickets" + (ticketSum - playerTickets).ToString();
            
            var modalPrefab = InsufficientTicketsModal.Create(parent, modalParameters, _analyticsService, _imageService, _audioService);
            modalPrefab.Show();
        }

        public virtual void ShowPurchaseItemVariantsConfirmation(List<IItemSku> cartItems, Action<List<IItemSku>> onSuccess, Action onCancel, Action<IItemSku> onClose = null, Action<List<IItemSku>> onRemove = null, UnityEngine.Transform parent = null, bool filterOwned = false)
        {
            // More than one item falls back to the plain cart confirmation; onClose and
            // filterOwned are not passed on in that case.
            if (cartItems.Count > 1)
            {
                ShowCartPurchaseConfirmation(cartItems, onSuccess, onCancel, onRemove, parent);
                return;
            }

            // From here on exactly one item is used; an empty list throws at this index.
            IItemSku itemSku = cartItems[0];
            _analyticsService.SendPageViewModalCartPurchase();

            parent = ParentCheck(parent);
            CartPurchaseVariantsConfirmationModal.CartPurchaseVariantsParameters cartPurchaseParameters = new CartPurchaseVariantsConfirmationModal.CartPurchaseVariantsParameters();

            // filterOwned, together with the already-own text and voice-over set below, applies
            // only to the variants modal.
            cartPurchaseParameters.m_filterOwned = filterOwned;
            cartPurchaseParameters.itemSku = itemSku;
            cartPurchaseParameters.m_title = _constants.MODAL_CART_PURCHASE_TITLE;
            cartPurchaseParameters.m_message = _constants.MODAL_CART_PURCHASE_MESSAGE_SINGLE;
            cartPurchaseParameters.ticketTotalMessage = _constants.MODAL_CART_PURCHASE_TOTAL;
            cartPurchaseParameters.m_acceptItemCallback = onSuccess;
            cartPurchaseParameters.m_removeItemCallback = onRemove;
            cartPurchaseParameters.m_cancelCallback = onCancel;
            // onClose receives an IItemSku, unlike onCancel, which takes no argument.
            cartPurchaseParameters.m_closeCallback = onClose;


            // The voice-over and accept text are fixed to the single-item versions because only
            // one item is shown.
            cartPurchaseParameters.m_showVO = _constants.AudioId(_constants.AUDIO_ASSET_BUY_SINGLE_ITEM);
            cartPurchaseParameters.m_acceptVO = _constants.AudioId(_constants.AUDIO_ASSET_YES);
            cartPurchaseParameters.m_cancelVO = _constants.AudioId(_constants.AUDIO_ASSET_NO);
            cartPurchaseParameters.m_removeVO = _constants.AudioId(_constants.AUDIO_ASSET_REMOVE);
            cartPurchaseParameters.m_removeSFX = _constants.AudioId(_constants.AUDIO_ASSET_REMOVE_EFFECT);
            cartPurchaseParameters.m_acceptText = _constants.MODAL_CART_PURCHASE_YES_CHECK_BUTTON;
            cartPurchaseParameters.m_cancelText = _constants.MODAL_CART_PURCHASE_NO_BUTTON;
            cartPurchaseParameters.m_alreadyOwnText = _constants.MODAL_CART_PURCHASE_MESSAGE_ALREADY_OWN;
            cartPurchaseParameters.m_alreadyOwnVO = _constants.AudioId(_constants.AUDIO_ASSET_BUY_SINGLE_ITEM_ALREADY_OWN);
            

            var modalPrefab = CartPurchaseVariantsConfirmationModal.Create(parent, cartPurchaseParameters, _analyticsService, _imageService, _audioService, _userDataService, _buttonFactory);
            modalPrefab.Show();
        }

        /// <summary>
        /// Releases five of the injected references. The user data, button factory, variant
        /// selector factory and config fields are left as they are.
        /// </summary>
        public void CleanUp()
        {

            _constants = null;
            _analyticsService = null;
            _webService = null;
            _imageService = null;
            _audioService = null;
        }
	}
}
