/*
 * Controls the store's item list for the chosen category. On view setup it creates a scroll
 * controller for the view's scroll object and subscribes to its scroll, click, hold, ticket and
 * variant events. LoadCategory hands a category's loaded items to that scroller. Fast scrolling
 * raises requests to show or hide the category bar, and item interactions turn into analytics
 * calls plus ItemAdd, ItemRemove or SingleItemPurchase delegates, with the cart choosing between
 * add and remove. CleanUp unsubscribes everything and drops references.
 */
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Store;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Store.Interface;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class GenericItemsController<T> : ViewController<T>, System.IDisposable, IGenericItemsController where T : IGenericItemsView
    {

        // Multi-Cast Delegate

        public virtual System.Action<IItemSku> ItemAdd            { get; set; }
        /// <summary>
        /// These are settable delegates rather than events; each is checked for null before it is
        /// invoked.
        /// </summary>
        public virtual System.Action<IItemSku> ItemRemove         { get; set; }
        public virtual System.Action<IItemSku> SingleItemPurchase { get; set; }

        public virtual System.Action OnCategoriesShow { get; set; }
        public virtual System.Action OnCategoriesHide { get; set; }



        // KrakenIoc

        [KrakenIoc.Core.V1.Inject]
        protected IItemsModel Model;

        [KrakenIoc.Core.V1.Inject]
        protected IItemFactory _itemFactory;

        [KrakenIoc.Core.V1.Inject]
        protected IScrollFactory _scrollFactory;

        [KrakenIoc.Core.V1.Inject]
        protected IStoreModalService         _modalService;

        [KrakenIoc.Core.V1.Inject]
        protected IStoreModalDataFactory     _modalFactory;

        [KrakenIoc.Core.V1.Inject]
        protected IStoreAnalyticsService _analyticsService;

        [KrakenIoc.Core.V1.Inject]
        protected IStoreAudioService _audioService;

        /// <summary>
        /// Queried only to tell whether an item is already in the cart.
        /// </summary>
        [KrakenIoc.Core.V1.Inject]
        protected IGenericCartController    _cartController;

        [KrakenIoc.Core.V1.Inject]
        protected CYDAVIK.Store.Interface.IInputManager _inputManager;



        // Constructor

        public GenericItemsController() {
        }



        // Destructor

        ~GenericItemsController() {}



        // Dispose

        public virtual void Dispose() {}



        // ViewController

        public override void OnViewDestroy() {
            CleanUp();
        }



        // Items Interface

        public virtual void LoadCategory(ICategory category) {

            // items is null until the category's payload load has succeeded.
            List<IItem> items = category.items;

            View.ScrollController.SetData(items);
        }



        // Setup

        protected virtual void Initialize() {
            Setup();
        }

        public override void OnViewSetup(IView view) {
            base.OnViewSetup(view);
            Initialize();
        }



        // Scroll Events

        protected virtual void OnScrollValueChanged(Vector2 data) {

            // Only fast scrolls count: the absolute y velocity must exceed 70.
            float verticalThreshold = 70.0f;

            float y = data.y;
            float v  = View.ScrollController.Velocity.y;
            var scrollController = View.ScrollController;

            // Strictly between 0 and 1, negative y velocity shows the bar and positive hides it: v
            // = -120 shows, v = 50 does nothing. At y of 1 or more the bar is shown whatever the
            // speed.
            if (y > 0.0f && y < 1.0f && v != 0.0f) {
                if (Mathf.Abs(v) > verticalThreshold) {
                    if (v < 0) { CategoriesShow(); }
                    if (v > 0) {
                        // When hiding, a scroll position below 148 is tweened up to 148 over half
                        // a second.
                        if (scrollController.ScrollPosition < 148) {
                            DOTween.To(()=> scrollController.ScrollPosition, x=> scrollController.ScrollPosition = x, 148, 0.5f);
                        }
                        CategoriesHide();
                    }
                }
            } else if (y >= 1.0f) {
                CategoriesShow();
            }
        }



        // Click Events

        protected virtual void OnShoppingItemClicked(IItemSku itemSku) {

            if (_inputManager.IsProcess()) { return; }

            _analyticsService.SendClickItem(itemSku.sku);

            // Toggles the item: removed if its item is already in the cart, otherwise added; the
            // click is logged either way.
            if (_cartController.isItemInCart(itemSku.item)) {
                if (ItemRemove != null) { ItemRemove(itemSku); }
            }
            else {
                if (ItemAdd != null) { ItemAdd(itemSku); }
            }
        }

        protected virtual void OnShoppingItemTicketClicked(IItemSku itemSku) {

            if (_inputManager.IsProcess()) { return; }

            _analyticsService.SendClickItemTicket(itemSku.item.name);

            ItemPurchase(itemSku);
        }

        protected virtual void OnShoppingItemHold(IItemSku itemSku) {

            // Hold plays the item's audio even while an input process runs, with no id or tag.
            _audioService.PlayRolloverSoundByPath(itemSku.audioPath, null, null);
        }

        protected virtual void OnShoppingItemVariantClicked(IItemSku itemSku) {

            if (_inputManager.IsProcess()) { return; }

            // A variant click on an item already in the cart re-adds it with the chosen SKU;
            // otherwise it is only logged.
            if (_cartController.isItemInCart(itemSku.item)) {
                _analyticsService.SendClickItem(itemSku.sku);
                if (ItemAdd != null) { ItemAdd(itemSku); }
            }
            else {
                _analyticsService.SendClickItemVariant(itemSku.sku);
            }
        }


        // Show and Hide

        protected virtual void CategoriesHide() {
            if (OnCategoriesHide != null) { OnCategoriesHide(); }
        }

        protected virtual void CategoriesShow() {
            if (OnCategoriesShow != null) { OnCategoriesShow(); }
        }

        protected virtual void ItemPurchase(IItemSku itemSku) {

            if (SingleItemPurchase != null) {
                SingleItemPurchase(itemSku);
            }
        }

        // Modal

        protected virtual void ModalItemOwned(IItemSku itemSku) {

            IItemOwnedModalData data = _modalFactory.Create<IItemOwnedModalData>();

            data.itemName      = itemSku.item.name;
            data.itemImagePath = itemSku.storeImage;
            data.itemAudioPath = itemSku.audioPath;
            data.m_acceptCallback = ModalItemOwnedAccept;
            data.m_cancelCallback = ModalItemOwnedCancel;

            _modalService.ShowItemOwned(data);
        }

        protected virtual void ModalItemOwnedAccept() {
            _analyticsService.SendClickModalItemOwnedGoTo();
        }

        protected virtual void ModalItemOwnedCancel() {
            _analyticsService.SendClickModalItemOwnedContinueShopping();
        }



        // Setup

        protected virtual void Setup() {

            T thisView = View;
            // The scroll controller must exist before SetupEvents subscribes to it and before
            // LoadCategory uses it.
            thisView.ScrollController = _scrollFactory.Create(View.ScrollGameObject);
            SetupEvents();
        }

        protected virtual void SetupEvents() {

            View.ScrollController.OnValueChanged     += OnScrollValueChanged;
            View.ScrollController.OnItemClicked      += OnShoppingItemClicked;
            View.ScrollController.OnItemHold         += OnShoppingItemHold;
            View.ScrollController.OnItemTicketClicked+= OnShoppingItemTicketClicked;
            View.ScrollController.OnVariantClicked   += OnShoppingItemVariantClicked;
        }



        // Cleanup

        protected virtual void CleanUp() {

            Model.CleanUp();
            Model = null;

            // Requires Setup to have run; handlers are removed before the scroller cleans itself
            // up.
            View.ScrollController.OnValueChanged -= OnScrollValueChanged;
            View.ScrollController.OnItemClicked -= OnShoppingItemClicked;
            View.ScrollController.OnItemHold -= OnShoppingItemHold;
            View.ScrollController.OnItemTicketClicked -= OnShoppingItemTicketClicked;
            View.ScrollController.OnVariantClicked -= OnShoppingItemVariantClicked;
            View.ScrollController.CleanUp();

            _itemFactory            = null;
            _scrollFactory          = null;
            _modalService           = null;
            _modalFactory           = null;
            _analyticsService       = null;
            _inputManager           = null;
            _cartController         = null;
        }
    }
}
