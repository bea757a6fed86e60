/*
 * Shows the store's purchase modals: cart and variant confirmations, purchase complete,
 * insufficient tickets and item owned. Each show method takes an optional parent Transform, and a
 * settable defaultParent sits beside them.
 */
using CYDAVIK.Store.Interface;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IStoreModalService
    {
        Transform defaultParent { get; set; }

        void ShowCartPurchaseConfirmation(List<IItemSku> cartItems, Action<List<IItemSku>> onSuccess, Action onCancel, Action<List<IItemSku>> onRemove = null, Transform parent = null);
        /// <summary>
        /// filterOwned defaults to false, and onClose receives a single IItemSku instead of the
        /// list the other callbacks get.
        /// </summary>
        void ShowPurchaseItemVariantsConfirmation(List<IItemSku> cartItems, Action<List<IItemSku>> onSuccess, Action onCancel, Action<IItemSku> onClose = null, Action<List<IItemSku>> onRemove = null, Transform parent = null, bool filterOwned = false);
        void ShowCartPurchaseComplete(List<IItemSku> purchasedItems, Action leftButtonAction, Action rightButtonAction, Transform parent = null);
        /// <summary>
        /// Receives the player's ticket count together with the items in the cart.
        /// </summary>
        void ShowInsufficientTickets(List<IItemSku> itemsInCart, int playerTickets, Action leftButtonAction, Action rightButtonAction, Transform parent = null);

        void ShowItemOwned(IItemOwnedModalData data, Transform parent = null);

        void CleanUp();
    }
}
