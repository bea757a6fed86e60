using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC.Interface;
using Store.Payloads.Interface;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// Controller manages input for the cart view and forwards commands to the cart model
    /// </summary>
    public class GenericCartController<T> : ViewController<T>, IDisposable, IGenericCartController where T : IGenericCartView
    {
        [Inject] protected ICartModel Model;
        [Inject] protected IStoreAPIService _apiService;
        [Inject] protected IStoreAnalyticsService _analyticsService;
        [Inject] protected IStoreConstants _constants;
        [Inject] protected IStoreModalService _modalService;
        [Inject] protected IUserDataService _userDataService;
        [Inject] protected IStoreConfig _config;
		[Inject] protected IStoreModalDataFactory _modalFactory;
        [Inject] protected IInputManager _inputManger;
        [Inject] protected IButtonFactory _buttonFactory;
        [Inject] protected IStoreAudioService _audioService;

        /// <summary>
        /// Key registered with the input manager while a purchase is in flight; set and release
        /// must use the same key.
        /// </summary>
        protected const string PROCESS_PURCHASE = "PROCESS_PURCHASE";
        /// <summary>
        /// Gap between the success sound and the purchase-complete modal, e.g. 0.5 means half a
        /// second.
        /// </summary>
        protected float secondsDelayBeforeOpeningPurchaseCompleteModal = 0.5f;

        #region Actions

        /// <summary>
        /// Invoked without a null check on purchase success, so a handler must be set before any
        /// purchase completes.
        /// </summary>
        public virtual Action<int> TicketsAdjust { get; set; }
        public virtual Action OnCartInteraction { get; set; }
        public virtual Action OnCartContentsUpdate { get; set; }
        public virtual Action<string, long> SelectItemSku { get; set; }

        #endregion

        #region Constructor & Destructor

        public GenericCartController() : base() { }
        
        public virtual void Dispose() { }

        /// <summary>
        /// Clean up when the view is destroyed
        /// </summary>
        public override void OnViewDestroy()
        {
            CleanUp();
        }
        #endregion

        protected virtual void Initialize()
        {
            Setup();
        }

        protected virtual void Setup()
        {
        }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            Initialize();
        }
        

        /// <summary>
        /// Returns true if no item is currently in the shopping cart
        /// </summary>
        protected virtual bool IsCartEmpty()
        {
            bool isCartEmpty = true;
            if (Model.items.Count > 0) isCartEmpty = false;
            return isCartEmpty;
        }

        /// <summary>
        /// Empty the Cart of all items.
        /// </summary>
        protected virtual void CartEmpty()
        {
            int listCount = Model.items.Count;
            for (int i = listCount - 1; i >= 0; --i)
            {
                CartItemRemove(Model.items[i]);
            }
        }

        /// <summary>
        /// Add item to Cart
        /// </summary>
        protected virtual bool CartItemAdd(IItemSku itemSku)
        {
            bool result = false;
            if (Model.items.Contains(itemSku) == false)
            {
                Model.items.Add(itemSku);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Remove item from Cart
        /// </summary>
        protected virtual void CartItemRemove(IItemSku itemSku)
        {
            if (Model.items.Contains(itemSku))
            {
                Model.items.Remove(itemSku);
            }
        }
        
        protected virtual void CartContentUpdate()
        {
            if (OnCartContentsUpdate != null) OnCartContentsUpdate();
        }

        protected virtual void TriggerCartInteraction()
        {
            if (OnCartInteraction != null) OnCartInteraction();
        }
        #region Clean Up

        /// <summary>
        /// Cleans the model and drops service references; the user data service and config are
        /// kept.
        /// </summary>
        protected virtual void CleanUp()
        {
            if (Model != null)
            {
                Model.CleanUp();
                Model = null;
            }

            _apiService = null;
            _analyticsService = null;
            _constants = null;
            _audioService = null;
            _modalService = null;
            _modalFactory = null;
            _inputManger = null;
            _buttonFactory = null;
        }
        #endregion


        #region Purchase

        /// <summary>
        /// Copies the cart before filtering owned SKUs, so the model list is left unchanged and
        /// owned SKUs are never bought again.
        /// </summary>
        public virtual void PurchaseCart()
        {
            List<IItemSku> itemSkus = new List<IItemSku>(Model.items);

            int i = itemSkus.Count;

            for (int iSku = i - 1; iSku >= 0; --iSku)
            {
                if (itemSkus[iSku].isOwned)
                {
                    itemSkus.RemoveAt(iSku);
                }
            }

            PurchasesItems(itemSkus);
        }

        /// <summary>
        /// Registers the purchase process before the request, blocking cart edits and item clicks
        /// until a result arrives.
        /// </summary>
        public virtual void PurchasesItems(List<IItemSku> itemSkus)
        {
            ProcessPurchaseRegister();
            _apiService.BuyItems(itemSkus, PurchasesItemsSuccess, PurchasesItemsFail, PurchasesItemsTimeout);
        }

        protected virtual void ProcessPurchaseRegister()
        {
            _inputManger.ProcessSet(PROCESS_PURCHASE);
        }

        protected virtual void ProcessPurchaseRelease()
        {
            _inputManger.ProcessRelease(PROCESS_PURCHASE);
        }

        /// <summary>
        /// Ticket total goes negative per item, e.g. items costing 5 and 3 give an adjustment of
        /// -8.
        /// </summary>
        protected virtual void PurchasesItemsSuccess(IBuyItemsPayload payload, List<IItemSku> itemSkus)
        {
            int totalTicketCost = 0;
            int itemSkusCount = itemSkus.Count;

            // Sends the single-item event for one SKU; an empty list reaches itemSkus[0] and
            // throws.
            if (itemSkusCount <= 1)
            {
                _analyticsService.SendPurchaseSingleItem(itemSkus[0]);
            }

            for (int iSku = 0; iSku < itemSkusCount; ++iSku)
            {
                itemSkus[iSku].isOwned = true;
                totalTicketCost -= itemSkus[iSku].item.tickets;
            }

            TicketsAdjust(totalTicketCost);

            string audioClipId = _constants.AudioId(_constants.AUDIO_ASSET_PURCHASE_SUCCESS);
            _audioService.PlaySoundById(audioClipId, null, null, false);
            
            IEnumerator showPurchaseCompleteModalCoroutine = WaitThenShowPurchaseCompleteModal(itemSkus);

            // The purchase lock stays held through the delay and is released only when the modal
            // opens.
            View.CoroutineStart(showPurchaseCompleteModalCoroutine);
        }

        /// <summary>
        /// Fail
        /// </summary>
        protected virtual void PurchasesItemsFail(List<IItemSku> itemSkus)
        {
            ProcessPurchaseRelease();
        }

        /// <summary>
        /// Timeout
        /// </summary>
        protected virtual void PurchasesItemsTimeout(List<IItemSku> itemSkus)
        {
            PurchasesItemsFail(itemSkus);
        }

        /// <summary>
        /// Additional delay that slightly delays showing the modal to space out animations/sfx
        /// </summary>
        protected virtual IEnumerator WaitThenShowPurchaseCompleteModal(List<IItemSku> itemSkus)
        {
            yield return new UnityEngine.WaitForSeconds(secondsDelayBeforeOpeningPurchaseCompleteModal);
            ShowPurchaseCompleteModal(itemSkus);
        }

        /// <summary>
        /// Releases the purchase lock before the completion modal shows its buttons.
        /// </summary>
        protected virtual void ShowPurchaseCompleteModal(List<IItemSku> itemSkus)
        {
            ProcessPurchaseRelease();
            _modalService.ShowCartPurchaseComplete(itemSkus, OnPurchaseCompleteContinueShopping, OnPurchaseCompleteGoTo);
        }

        protected virtual void OnPurchaseCompleteGoTo()
        {
        }

        protected virtual void OnPurchaseCompleteContinueShopping()
        {
        }

        /// <summary>
        /// Single-item success: the cost is deducted as a negative adjustment, e.g. 12 tickets
        /// gives TicketsAdjust(-12).
        /// </summary>
        protected virtual void PurchasesSingleItemSuccess(IBuyItemsPayload payload, List<IItemSku> itemSkus)
        {
            IItemSku itemSku = itemSkus[0];
            itemSku.isOwned = true;
            int totalTicketCost = itemSku.item.tickets;

            TicketsAdjust(-totalTicketCost);

            _analyticsService.SendPurchaseSingleItem(itemSku);
            CartReconciliation();

            string audioClipId = _constants.AudioId(_constants.AUDIO_ASSET_PURCHASE_SUCCESS);
            _audioService.PlaySoundById(audioClipId, null, null, false);

            IEnumerator showPurchaseCompleteModalCoroutine = WaitThenShowPurchaseCompleteModal(itemSkus);

            View.CoroutineStart(showPurchaseCompleteModalCoroutine);
        }

        protected virtual void OnCartPurchaseConfirmationItemRemoved(List<IItemSku> items)
        {
            for (int i = 0; i < items.Count; ++i)
            {
                ItemRemove(items[i]);
            }
        }
        #endregion

		#region Add/Remove

		/// <summary>
		/// Add an item to the cart. (Everything funnels through this method to add items to the cart).
		/// </summary>
		public virtual void ItemAdd(IItemSku itemSku)
		{
            if (_inputManger.IsProcess()) { return; }
            CartItemAdd(itemSku);
		}
        
		/// <summary>
		/// Remove an item from cart. (Everything funnels through this method to remove items from the cart).
		/// </summary>
		public virtual void ItemRemove(IItemSku itemSku)
		{
			if (_inputManger.IsProcess()) { return; }

			CartItemRemove(itemSku);
		}
        #endregion

        /// <summary>
        /// Returns true if a sku of the given item exists in the user's cart.
        /// </summary>
        public virtual bool isItemInCart(IItem item)
        {
            for (int i = 0; i < Model.items.Count; ++i)
            {
                // Compares by item reference, so any SKU of the same item counts.
                if (Model.items[i].item == item) return true;
            }
            return false;
        }

        /// <summary>
        /// This handles reconciliation to the shopping cart when modals close.
        /// </summary>
        protected virtual void CartReconciliation()
        {
            CartContentUpdate();
        }

        /// <summary>
        /// On cancel,  force the shopping cart container to update so the buttons are in the correct state
        /// </summary>
        protected virtual void OnSingleItemPurchaseCancel()
        {
            CartReconciliation();
        }

        /// <summary>
        /// On accept, if this event is fired, the user has been cautioned and accepted deducting tickets to purchase this item.
        /// </summary>
        protected virtual void OnSingleItemPurchaseAccept(List<IItemSku> itemSkus)
        {
            ProcessPurchaseRegister();
            _apiService.BuyItems(itemSkus, PurchasesSingleItemSuccess, PurchasesItemsFail, PurchasesItemsTimeout);
        }

        /// <summary>
        /// Shows the insufficient tickets modal if the user cannot afford the item,
        /// otherwise asks the user to confirm the purchase.
        /// </summary>
        public virtual void SingleItemPurchase(IItemSku itemSku)
        {
            int availableTickets;
            availableTickets = _userDataService.GetCurrentUser().m_points.Value;

            if (itemSku.item.tickets > availableTickets)
            {
                List<IItemSku> itemSkus = new List<IItemSku>();
                itemSkus.Add(itemSku);
                _modalService.ShowInsufficientTickets(itemSkus, availableTickets, OnInsufficientTicketsClose, OnInsufficientTicketsEarnTickets);
                return;
            }

            List<IItemSku> list = new List<IItemSku>() { itemSku };
            _modalService.ShowPurchaseItemVariantsConfirmation(list, OnSingleItemPurchaseAccept, OnSingleItemPurchaseCancel, OnSingleItemPurchaseClose, null, null, true);
        }

        protected virtual void OnInsufficientTicketsClose()
        {
            //do nothing
        }
         
        protected virtual void OnInsufficientTicketsEarnTickets()
        {
            // Sends a navigation request to where tickets are earned, with no parameters.
            Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC("/html5/abc/path_section", new Dictionary<string, string>(), false));
        }
                
        /// <summary>
        /// On accept, process the cart.
        /// </summary>
        protected virtual void OnCartPurchaseAccept(List<IItemSku> itemSkus)
        {
            PurchaseCart();
        }

        /// <summary>
        /// Just close modal, but maintain the state of the shopping cart. There is no visual difference
        /// </summary>
        protected virtual void OnCartPurchaseCancel()
        {
            //do nothing
        }
        
        /// <summary>
        /// On close,  the current sku should still be in the shopping cart because the user did not confirm the purchase.
        /// </summary>
        /// <param name="currentSku"></param>
        protected virtual void OnSingleItemPurchaseClose(IItemSku currentSku)
        {
        }
    }
}
