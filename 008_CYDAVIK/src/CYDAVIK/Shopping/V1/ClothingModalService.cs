/*
 * Builds and shows the clothing store's cart-confirmation and purchase-complete modals. Each
 * method picks single or multi-item analytics, text and audio from the item count. It then fills a
 * parameter object from the injected constants and passes it to the modal's Create factory. Create
 * also receives the analytics, image and audio services. Show is called last.
 */
using CYDAVIK.IOC.V1;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CYDAVIK.Shopping.V1
{
	public class ClothingModalService : StoreModalService, IClothingModalService
	{
		public ClothingModalService() : base()
		{
		}

		public override void ShowCartPurchaseConfirmation(List<IItemSku> cartItems, Action<List<IItemSku>> onSuccess, Action onCancel,
			Action<List<IItemSku>> onRemove  = null, Transform parent = null)
		{
			// The as cast gives null unless the injected analytics service is a
			// ClothingAnalyticsService, and the analytics calls just below dereference it.
			var clothingStorAnalytics = _analyticsService as ClothingAnalyticsService;
			
			// More than one item counts as multi. A count of one or zero takes the single path.
			if (cartItems.Count > 1){
				clothingStorAnalytics.SendPageViewModalCartPurchase();
			}
			else{
				clothingStorAnalytics.SendPageViewModalCartPurchaseSingle();
			}
			
			// The parent is resolved before the modal is created, because Create receives it.
			parent = ParentCheck(parent);

			CartPurchaseConfirmationModal.CartPurchaseParameters parameters =
				new CartPurchaseConfirmationModal.CartPurchaseParameters();

			// IsSingle is the same test inverted. With 3 items it is false, which selects the
			// plural message, the multiple-items audio and the plain yes-button text.
			bool IsSingle = cartItems.Count > 1 ? false : true;
			
			parameters.m_isSingle = IsSingle;
			
			parameters.cartItems = cartItems;
			parameters.m_title = _constants.MODAL_CART_PURCHASE_TITLE;

			parameters.m_message = IsSingle
				? _constants.MODAL_CART_PURCHASE_MESSAGE_SINGLE
				: _constants.MODAL_CART_PURCHASE_MESSAGE;

			parameters.ticketTotalMessage = _constants.MODAL_CART_PURCHASE_TOTAL;

			parameters.m_acceptItemCallback = onSuccess;
			parameters.m_removeItemCallback = onRemove;
			parameters.m_cancelCallback = onCancel;
			// The audio choice and the accept text follow the same IsSingle flag as the message,
			// so all three stay consistent for any count.
			string asset = IsSingle ? _constants.AUDIO_ASSET_BUY_SINGLE_ITEM : _constants.AUDIO_ASSET_BUY_MULTIPLE_ITEMS;
			parameters.m_showVO = _constants.AudioId(asset);
			parameters.m_acceptVO = _constants.AudioId(_constants.AUDIO_ASSET_YES);
			parameters.m_cancelVO = _constants.AudioId(_constants.AUDIO_ASSET_NO);
			parameters.m_removeVO = _constants.AudioId(_constants.AUDIO_ASSET_REMOVE);
			parameters.m_removeSFX = _constants.AudioId(_constants.AUDIO_ASSET_REMOVE_EFFECT);
			parameters.m_acceptText = IsSingle ? _constants.MODAL_CART_PURCHASE_YES_CHECK_BUTTON : _constants.MODAL_CART_PURCHASE_YES_BUTTON;
			parameters.m_cancelText = _constants.MODAL_CART_PURCHASE_NO_BUTTON;

			// Every parameter is set before Create, so the modal is built from a complete object
			// and only then shown.
			var modal = CartPurchaseConfirmationModal.Create(parent, parameters, clothingStorAnalytics, _imageService,
				_audioService, _userDataService, _buttonFactory);

			modal.Show();
		}

		public override void ShowCartPurchaseComplete(List<IItemSku> purchasedItems, Action continueShopping, Action goToCallback,
			Transform parent = null)
		{
			var clothingStorAnalytics = _analyticsService as ClothingAnalyticsService;
			// The clothing constants cast is needed only for AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO,
			// read when setting the go-to voice line.
			var clothingStoreConstants = _constants as IClothingStoreConstants;
			
			if (purchasedItems.Count > 1){
				clothingStorAnalytics.SendPageViewModalPurchaseComplete();
			}
			else{
				clothingStorAnalytics.SendPageViewModalPurchaseCompleteSingle();
			}
			
			parent = ParentCheck(parent);

			PurchaseCompleteModal.PurchaseCompleteModalParameters parameters =
				new PurchaseCompleteModal.PurchaseCompleteModalParameters();
			
			parameters.itemsToShow = purchasedItems;
			

			parameters.m_title = _constants.MODAL_PURCHASE_COMPLETE_TITLE;
			// The plural message is formatted with the count, so 4 items fill its {0} placeholder
			// with 4. One or zero items use the singular text.
			parameters.m_message = purchasedItems.Count > 1
                ? string.Format(_constants.MODAL_PURCHASE_COMPLETE_MESSAGE_PLURAL, purchasedItems.Count)
                : _constants.MODAL_PURCHASE_COMPLETE_MESSAGE_SINGULAR;
			parameters.ticketTotalMessage = _constants.MODAL_PURCHASE_COMPLETE_TOTAL;

			parameters.m_continueShoppingCallback = continueShopping;
			parameters.m_goToCallback = goToCallback;

			parameters.m_goToText = _constants.MODAL_PURCHASE_COMPLETE_GO_TO;
			parameters.m_continueShoppingText = _constants.MODAL_PURCHASE_COMPLETE_CONTINUE_SHOPPING;

			// The purchase_complete path from the platform store payload is treated as a format
			// string and filled with the item count.
			parameters.m_showVO = string.Format(_config.platformStorePayload.PathPurchaseComplete(), purchasedItems.Count);
			parameters.m_continueShoppingVO = _constants.AudioId(_constants.AUDIO_ASSET_CONTINUE_SHOPPING);
			parameters.m_goToVO = _constants.AudioId(clothingStoreConstants.AUDIO_ASSET_PURCHASE_COMPLETE_GO_TO);

			parameters.audioTag = "ClothingStorePurchaseCompleteModalAudioTag";
			// The main voice ID is built from the count, so 2 items give purchase_complete_2.
			parameters.mainVOAudioID = "purchase_complete_" + purchasedItems.Count;
			
			var modal = PurchaseCompleteModal.Create(parent, parameters, clothingStorAnalytics, _imageService, _audioService);

			modal.Show();
		}
	}
}
