/*
 * Builds and runs a confirmation modal for buying a cart of item SKUs, in either a single-item or
 * a multi-item layout chosen by CartPurchaseParameters.m_isSingle. Create instantiates the
 * matching prefab, attaches this component, calls Setup with the parameters and services, and
 * returns it hidden. Setup finds child UI by path, builds one CartPurchaseItemRow per cart item,
 * routes button taps and holds through PointerEventHandler components, fills titles and labels,
 * and writes the ticket arithmetic. In multi mode, removing a row edits the shared cart list,
 * recomputes totals and trash-button visibility, and reports the removed items through the
 * parameters' callback. Close stops the intro voice-over, closes the base modal, then unsubscribes
 * handlers and cleans up every remaining row.
 */
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.IOC.V1.Data;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC.Interface;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
	public class CartPurchaseConfirmationModal : Modal
	{
		/// <summary>
		/// Child paths are relative to the modal's root transform. Setup resolves each one, so the
		/// chosen prefab must contain every path its layout uses.
		/// </summary>
		private static readonly string PATH_BLOCKER					= "BG_Overlay";
		private static readonly string PATH_BUTTON_CLOSE			= "ScaleAnchor/Modal UI/CloseTab";
		private static readonly string PATH_CANVAS_GROUP			= "ScaleAnchor/Modal UI";
		private static readonly string PATH_BUTTON_ACCEPT			= "ScaleAnchor/Modal UI/Right Button";
		private static readonly string PATH_BUTTON_CANCEL			= "ScaleAnchor/Modal UI/Left Button";
		private static readonly string PATH_MESSAGE					= "ScaleAnchor/Modal UI/ModalMessage";
		private static readonly string PATH_TITLE					= "ScaleAnchor/Modal UI/ModalTitle";
		private static readonly string PATH_ACCEPT_BUTTON			= "ScaleAnchor/Modal UI/Right Button/Text";
		private static readonly string PATH_CANCEL_BUTTON			= "ScaleAnchor/Modal UI/Left Button/Text";
		private static readonly string PATH_MATH_MY_TICKETS			= "ScaleAnchor/Modal UI/ConfirmMath/MyTicketsCount";
		private static readonly string PATH_MATH_ITEM_NAME			= "ScaleAnchor/Modal UI/ConfirmMath/ItemForPurchase";
		private static readonly string PATH_MATH_ITEM_TICKETS		= "ScaleAnchor/Modal UI/ConfirmMath/ItemForPurchaseCount";
		private static readonly string PATH_MATH_TICKETS_REMAINING	= "ScaleAnchor/Modal UI/ConfirmMath/TicketsLeftCount";
		private static readonly string PATH_SCROLLRECT				= "ScaleAnchor/Modal UI/MultiItemGroup";
		private static readonly string PATH_TOTAL_PRICE				= "ScaleAnchor/Modal UI/GroupPriceTotal/ItemTicket/ItemPrice";

		/// <summary>
		/// Alternating row backgrounds: even indices get BASE_STRIPE_COLOR and odd indices get
		/// ZEBRA_STRIPE_COLOR, reapplied after each removal.
		/// </summary>
		private static readonly Color BASE_STRIPE_COLOR				= new Color32( 236, 247, 254, 255 );
		private static readonly Color ZEBRA_STRIPE_COLOR			= new Color32( 254, 254, 245, 255 );

		private static readonly string PATH_SINGLE_ITEM_CONTAINER	= "ScaleAnchor/Modal UI/ItemGroup";

		/// <summary>
		/// Loaded with Resources.Load, so these prefabs must sit under a Resources folder at these
		/// relative paths.
		/// </summary>
		private static readonly string PREFAB_NAME_MULTI			= "!PrefabsForBuildOnly/PurchaseOutfitModal";
		private static readonly string PREFAB_NAME_SINGLE			= "!PrefabsForBuildOnly/PurchaseItemModal";
		private static readonly string ITEM_PREFAB_NAME_MULTI		= "!PrefabsForBuildOnly/ItemLine";
		private static readonly string ITEM_PREFAB_NAME_SINGLE		= "!PrefabsForBuildOnly/ItemForSale";

		/// <summary>
		/// m_title, m_message, m_acceptCallback and m_cancelCallback come from the inherited
		/// Parameters and are copied onto the modal in SetupParameters. The modal removes entries
		/// from cartItems itself, so the caller's list changes too.
		/// </summary>
		public class CartPurchaseParameters : Parameters
		{
			public Action<List<IItemSku>>	m_acceptItemCallback;
			public Action<List<IItemSku>>	m_removeItemCallback;
			public string					ticketTotalMessage;

			public string					m_showVO;
			public string					m_cancelVO;
			public string					m_acceptVO;
			public string					m_removeVO;
			public string					m_removeSFX;

			public string					m_acceptText;
			public string					m_cancelText;

			public bool						m_isSingle;
			public List<IItemSku>			cartItems;
		}

		/// <summary>
		/// One entry per row still on screen, in display order. Removed rows are taken out before
		/// they are destroyed, so Cleanup never reaches them twice.
		/// </summary>
		private List<CartPurchaseItemRow>	itemRows;
	    public GameObject                   m_blocker;
		public Button						m_closeButton;
		public TextMeshProButton			m_cancelButton;
		public TextMeshProUGUI              m_ticketTotal;
		public Image						m_itemImage;
		public TextMeshProUGUI				m_itemName;

		private ScrollRect					m_scrollRect;
		private Transform					m_singleItemContainer;
		private TextMeshProUGUI				m_mathMyTicketsText;
		private TextMeshProUGUI				m_mathItemNameText;
		private TextMeshProUGUI				m_mathItemTicketsText;
		private TextMeshProUGUI				m_mathTicketsRemainingText;
		private TextMeshProUGUI				m_cancelButtonText;
		private TextMeshProUGUI				m_acceptButtonText;

		private IStoreAnalyticsService		_analyticsService;
		private IStoreImageService			_imageService;
		private IStoreAudioService			_audioService;
		private IUserDataService			_userDataService;
	    private IButtonFactory              _buttonFactory;

		private PointerEventHandler 		cancelButtonHandler;
		private PointerEventHandler 		acceptButtonHandler;
		private PointerEventHandler			closeButtonHandler;
	    private PointerEventHandler         blockerHandler;

		private CartPurchaseParameters		paramData;

		/// <summary>
		/// AddComponent in Create runs Awake at once on an active object, so the canvas group and
		/// accept button are found before Setup, and they are set before base.Awake runs.
		/// </summary>
		protected override void Awake()
		{
			m_canvasGroup               = transform.FindObjectGetComponent<CanvasGroup>(PATH_CANVAS_GROUP);
			m_acceptButton              = transform.FindObjectGetComponent<TextMeshProButton>(PATH_BUTTON_ACCEPT);
			base.Awake();
		}

		protected void OnAcceptHold()
		{
			if(!String.IsNullOrEmpty(paramData.m_acceptVO))
				_audioService.PlaySoundById(paramData.m_acceptVO);
		}

		protected void OnCancelHold()
		{
			if(!String.IsNullOrEmpty(paramData.m_cancelVO))
				_audioService.PlaySoundById(paramData.m_cancelVO);
		}

		/// <summary>
		/// Analytics choose the event by the current item count, not by m_isSingle: a multi cart
		/// cut down to one item, or an empty cart, reports the single-item accept. The caller's
		/// accept callback gets the cart list after any removals.
		/// </summary>
		protected override void OnAcceptButton()
		{
            if(paramData.cartItems.Count > 1)
			    _analyticsService.SendClickModalCartPurchaseAccept();
            else
                _analyticsService.SendClickModalCartPurchaseSingleAccept();

			if(paramData.m_acceptItemCallback != null)
				paramData.m_acceptItemCallback(paramData.cartItems);

			base.OnAcceptButton();
		}

		protected override void OnCancelButton()
		{
            if(paramData.cartItems.Count > 1)
			    _analyticsService.SendClickModalCartPurchaseCancel();
            else
                _analyticsService.SendClickModalCartPurchaseSingleCancel();

		    _analyticsService.SendPageViewModalCancel();
			base.OnCancelButton();
		}

		/// <summary>
		/// Used by both the close tab and the background blocker, so tapping outside the panel
		/// counts as a close, not a cancel.
		/// </summary>
		protected void OnCloseButton()
		{
			_analyticsService.SendClickModalCartPurchaseClose();
			_analyticsService.SendPageViewModalCancel();
			Close();
		}

		/// <summary>
		/// The order matters. Services and paramData must be set before rows are built, base
		/// components must be found before SetupParameters and SetupMath write to them, and the
		/// container for the chosen layout must exist before SetupCartItems parents rows to it.
		/// </summary>
		public	void	Setup( CartPurchaseParameters param, IStoreAnalyticsService analyticsService, IStoreImageService imageService, IStoreAudioService audioService, IUserDataService userDataService, IButtonFactory buttonFactory )
		{
		    _analyticsService			= analyticsService;
			_imageService				= imageService;
			_audioService				= audioService;
			_userDataService			= userDataService;
		    _buttonFactory              = buttonFactory;

			paramData					= param;

			SetupBaseComponents();

			if(paramData.m_isSingle)
			{
				SetupSingleItemComponents();
				SetupCartItems(param.cartItems, ITEM_PREFAB_NAME_SINGLE, m_singleItemContainer);
			}
			else
			{
				SetupMultiItemComponents();
				SetupCartItems(param.cartItems, ITEM_PREFAB_NAME_MULTI, m_scrollRect.content);
			}

			SetupButtons();
			SetupParameters();
			SetupMath(param.cartItems);

		}

		protected	void	SetupBaseComponents()
		{
            m_blocker                   = transform.FindGameObject(PATH_BLOCKER);
			m_closeButton				= transform.FindObjectGetComponent<Button>(PATH_BUTTON_CLOSE);
			m_cancelButton				= transform.FindObjectGetComponent<TextMeshProButton>(PATH_BUTTON_CANCEL);
            m_messagePro				= transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MESSAGE);
            m_titlePro					= transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TITLE);
            m_acceptButtonText			= transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_ACCEPT_BUTTON);
			m_cancelButtonText			= transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_CANCEL_BUTTON);

			m_mathItemNameText			= transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MATH_ITEM_NAME);
			m_mathItemTicketsText		= transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MATH_ITEM_TICKETS);
			m_mathMyTicketsText			= transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MATH_MY_TICKETS);
			m_mathTicketsRemainingText	= transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_MATH_TICKETS_REMAINING);
		}

		protected	void	SetupMultiItemComponents()
		{
            m_scrollRect				= transform.FindObjectGetComponent<ScrollRect>(PATH_SCROLLRECT);
            m_ticketTotal               = transform.FindObjectGetComponent<TextMeshProUGUI>(PATH_TOTAL_PRICE);
		}

		protected	void	SetupSingleItemComponents()
		{
			m_singleItemContainer		= transform.Find(PATH_SINGLE_ITEM_CONTAINER);
		}

		/// <summary>
		/// Taps and holds go through PointerEventHandler instead of the button's onClick. The
		/// accept listener is removed first so that one tap does not fire OnAcceptButton twice, and
		/// a hold can play a voice-over without accepting.
		/// </summary>
		protected	void	SetupButtons()
		{
			//Cleanup onclick from ancestor classes
			m_acceptButton.onClick.RemoveListener(OnAcceptButton);

			cancelButtonHandler = m_cancelButton.gameObject.AddComponent< PointerEventHandler >();
			acceptButtonHandler = m_acceptButton.gameObject.AddComponent< PointerEventHandler >();
			closeButtonHandler = m_closeButton.gameObject.AddComponent< PointerEventHandler >();
            blockerHandler = m_blocker.gameObject.AddComponent<PointerEventHandler>();

			cancelButtonHandler.OnHoldAction += OnCancelHold;
			acceptButtonHandler.OnHoldAction += OnAcceptHold;
			acceptButtonHandler.OnTapAction  += OnAcceptButton;
			cancelButtonHandler.OnTapAction  += OnCancelButton;
			closeButtonHandler.OnTapAction   += OnCloseButton;
            blockerHandler.OnTapAction       += OnCloseButton;
		}

		/// <summary>
		/// Accept and Cancel are the inherited callbacks, replaced here with the ones from the
		/// parameters.
		/// </summary>
		protected	void	SetupParameters()
		{
			m_titlePro.SetText( paramData.m_title );
			m_messagePro.SetText( paramData.m_message );
			m_acceptButtonText.SetText( paramData.m_acceptText );
			m_cancelButtonText.SetText( paramData.m_cancelText );

			Accept = paramData.m_acceptCallback;
			Cancel = paramData.m_cancelCallback;
		}

		protected int GetNumberOfUnownedItems( List< IItemSku > items )
		{
			int unownedItems = 0;
			for(int i = 0; i < items.Count; i++)
			{
				IItemSku item = items[ i ];
				if(!item.isOwned)
					unownedItems++;
			}
			return unownedItems;
		}

		/// <summary>
		/// Only unowned items count toward the ticket total. Example: items costing 300 (unowned),
		/// 200 (owned) and 150 (unowned) give 450. A row's trash button shows only if the cart has
		/// more than one unowned item and that row is unowned, so the last unowned item can't be
		/// removed.
		/// </summary>
		protected	void	SetupCartItems( List< IItemSku > cartItems, string prefabName, Transform itemParent )
		{
			itemRows = new List<CartPurchaseItemRow>();
			int ticketCount = 0;
			int length = cartItems.Count;
			bool canBeShown = (GetNumberOfUnownedItems(cartItems)>1);
			for(int i = 0; i < length; i++)
			{
				IItemSku item = cartItems[ i ];
				if(!item.isOwned)
					ticketCount += item.item.tickets;

				// Each row gets its own prefab instance, named after the item.
				GameObject itemGameObject = Instantiate( Resources.Load(prefabName) ) as GameObject;
				itemGameObject.name = item.item.name;

				CartPurchaseItemRow itemRow = new CartPurchaseItemRow(itemGameObject,
																	  item,
																	  _imageService,
																	  _audioService,
																	  _buttonFactory, paramData.m_isSingle);

				if(!paramData.m_isSingle)
				{
				    itemRow.SetShouldRemoveButtonBeShown(canBeShown && !item.isOwned);
					itemRow.SetRemoveVO(paramData.m_removeVO);
				}

				itemRows.Add( itemRow );
				// Passing false keeps the prefab's local position, rotation and scale under the
				// new parent.
				itemGameObject.transform.SetParent(itemParent, false);

				if(!paramData.m_isSingle)
					itemRow.removeItem += OnItemsRemoved;
			}

			// m_ticketTotal and the stripes exist only in the multi layout. In single mode the
			// cost is shown by SetupMath instead.
			if(!paramData.m_isSingle)
			{
				m_ticketTotal.SetText(ticketCount.ToString());
				SetItemRowColors();
			}
		}

		/// <summary>
		/// Stopping before playing restarts the remove sound when removals come quickly.
		/// </summary>
		private void OnItemsRemoved( List< IItemSku > items )
		{
			_audioService.StopSoundById( paramData.m_removeSFX );
			_audioService.PlaySoundById( paramData.m_removeSFX );

			for(int i = 0; i < items.Count; i++)
			{
				IItemSku item = items[ i ];
				paramData.cartItems.Remove( item );

				for(int j = 0; j < itemRows.Count; j++)
				{
					CartPurchaseItemRow row = itemRows[ j ];
					if(row._item == item)
					{
						itemRows.Remove( row );
						row.DestroyRow();
					}
				}
			}

			// Trash visibility and totals are rebuilt from the remaining rows. Example: with two
			// unowned items left and one removed, only one unowned item remains, so canBeShown
			// becomes false and every trash button hides.
			bool canBeShown = (GetNumberOfUnownedItems(paramData.cartItems)>1);

			int ticketCounter = 0;
			for(int i = 0; i < itemRows.Count; i++)
			{
				CartPurchaseItemRow itemRow = itemRows[ i ];
				itemRow.SetShouldRemoveButtonBeShown(canBeShown && !itemRow._item.isOwned);
				if(!itemRow._item.isOwned)
					ticketCounter += itemRow._item.item.tickets;
			}

			// Points are read fresh from the current user. If the remaining cost is more than the
			// points, the remaining figure is negative and shown that way.
			int tickets = _userDataService.GetCurrentUser().m_points.Value;

			m_mathItemTicketsText.SetText(string.Format("– {0:n0}", ticketCounter));
			m_mathTicketsRemainingText.SetText(string.Format("{0:n0}", tickets - ticketCounter));
			m_ticketTotal.SetText(ticketCounter.ToString());

			SetItemRowColors();

			// The callback runs after the modal's own list, rows and labels are updated, and it
			// receives only the items just removed.
			paramData.m_removeItemCallback( items );

			_analyticsService.SendClickModalCartPurchaseRemoveItem();
		}

		/// <summary>
		/// "{0:n0}" formats with group separators and no decimals for the current culture, for
		/// example 1234 as "1,234". In single mode the first item's price is used whether or not it
		/// is owned, so the cart must hold at least one item.
		/// </summary>
		protected	void	SetupMath( List< IItemSku > cartItems )
		{
			int tickets = _userDataService.GetCurrentUser().m_points.Value;

			int ticketCounter = 0;
			if(paramData.m_isSingle)
			{
				IItemSku item = cartItems[ 0 ];
				ticketCounter = item.item.tickets;

				m_mathItemNameText.SetText(item.item.name);
			}
			else
			{
				for(int i = 0; i < cartItems.Count; i++)
				{
					IItemSku item = cartItems[ i ];
					if(!item.isOwned)
						ticketCounter += item.item.tickets;
				}
			}

			m_mathMyTicketsText.SetText(string.Format("{0:n0}", tickets));
			m_mathItemTicketsText.SetText(string.Format("– {0:n0}", ticketCounter));
			m_mathTicketsRemainingText.SetText(string.Format("{0:n0}", tickets - ticketCounter));
		}

		/// <summary>
		/// Stripes come from the current row index, so they are reapplied after any removal to keep
		/// the alternation unbroken.
		/// </summary>
		private void SetItemRowColors()
		{
			int length = itemRows.Count;
			for(int i = 0; i < length; i++)
			{
				if(i%2 == 0)
					itemRows[ i ].SetBackgroundColor(BASE_STRIPE_COLOR);
				else
					itemRows[ i ].SetBackgroundColor(ZEBRA_STRIPE_COLOR);
			}
		}

		/// <summary>
		/// Nulls services and detaches every handler added in SetupButtons, then lets each row
		/// release its texture, sound and listeners.
		/// </summary>
		private void Cleanup()
		{
			_analyticsService						= null;
			_audioService							= null;
			_imageService							= null;

			cancelButtonHandler.OnHoldAction		-= OnCancelHold;
			acceptButtonHandler.OnHoldAction		-= OnAcceptHold;
			acceptButtonHandler.OnTapAction			-= OnAcceptButton;
			cancelButtonHandler.OnTapAction			-= OnCancelButton;
			closeButtonHandler.OnTapAction			-= OnCloseButton;
		    blockerHandler.OnTapAction              -= OnCloseButton;

			for(int i = 0; i < itemRows.Count; i++)
			{
				itemRows[ i ].Cleanup();
			}
		}

		/// <summary>
		/// StopAudioVO must run before Cleanup, because Cleanup nulls _audioService.
		/// </summary>
		public override void Close()
		{
			StopAudioVO();
			base.Close();
			Cleanup();
		}

		public override void Show()
		{
			base.Show();
			PlayAudioVO();
		}

		/// <summary>
		/// Returns the modal already set up but hidden, and the caller shows it with Show, which
		/// also plays m_showVO. Services are injected through Setup, not looked up.
		/// </summary>
		public static CartPurchaseConfirmationModal Create( Transform parent, CartPurchaseParameters param, IStoreAnalyticsService analyticsService, IStoreImageService imageService, IStoreAudioService audioService, IUserDataService userDataService, IButtonFactory buttonFactory )
		{
			GameObject prefab = null;
			if(!param.m_isSingle)
				prefab = Instantiate(Resources.Load(PREFAB_NAME_MULTI)) as GameObject;
			else
				prefab = Instantiate(Resources.Load(PREFAB_NAME_SINGLE)) as GameObject;

			CartPurchaseConfirmationModal modal = prefab.AddComponent< CartPurchaseConfirmationModal >();
			prefab.transform.SetParent(parent, false);
			modal.Setup(param, analyticsService, imageService, audioService, userDataService, buttonFactory);

			modal.Hide();

			return modal;
		}

		/// <summary>
		/// An empty or null voice-over id skips playback, and StopAudioVO uses the same test.
		/// </summary>
		private void PlayAudioVO()
		{
			if(! String.IsNullOrEmpty( paramData.m_showVO ))
				_audioService.PlaySoundById( paramData.m_showVO );
		}

		private void StopAudioVO()
		{
			if(! String.IsNullOrEmpty( paramData.m_showVO ))
				_audioService.StopSoundById( paramData.m_showVO );
		}


		/// <summary>
		/// Owns one instantiated row or item view: it binds labels and the image, loads the store
		/// texture, plays the item's sound on tap, and in multi mode drives a trash button whose
		/// click raises removeItem with this item.
		/// </summary>
		protected class CartPurchaseItemRow
		{
			private static readonly string PATH_IMAGE				= "ItemImage";
			private static readonly string PATH_NAME_LABEL			= "ItemName";
			private static readonly string PATH_TICKET_LABEL_MULTI	= "ItemTicket/ItemPrice";
			private static readonly string PATH_TICKET_LABEL_SINGLE	= "ItemName/ItemTicket/ItemPrice";
			private static readonly string PATH_REMOVE_BUTTON		= "Trash";
			private static readonly string PATH_IS_OWNED_LABEL		= "ItemOwned";
			private static readonly string ITEM_AUDIO_TAG = "ClothingStoreConfirmationModalAudioTag";

			private GameObject						_container;

			private IStoreImageService				_imageService;
			private IStoreAudioService				_audioService;

		    private IButtonFactory                  _buttonFactory;

			public IItemSku							_item;

			private Image							_itemImage;
			private TextMeshProUGUI					_nameLabel;
			private TextMeshProUGUI					_ticketLabel;
			private Transform						_itemOwnedLabel;
			private Button							_removeButton;
		    private IButtonEvents                   _removeButtonEvents;

			private string							_removeVO;

			public	Action< List< IItemSku > >		removeItem;

			private	PointerEventHandler				_itemImagePointerHandler;
			private	PointerEventHandler				_itemNamePointerHandler;

			private bool							isSingle;

			/// <summary>
			/// SetReferences must run first because SetValues, SetPointerEvents and LoadImage all
			/// use the references it finds.
			/// </summary>
			public CartPurchaseItemRow( GameObject container, IItemSku item, IStoreImageService imageService, IStoreAudioService audioService, IButtonFactory buttonFactory, bool singleMode = false )
			{
				_container							= container;
				_imageService						= imageService;
				_audioService						= audioService;

				_buttonFactory                      = buttonFactory;

				_item								= item;

				isSingle							= singleMode;

				SetReferences();
				SetValues();
				SetPointerEvents();
				LoadImage();
			}

			/// <summary>
			/// The single layout places the price under the name label. Only the multi layout has a
			/// trash button, so _removeButton and _removeButtonEvents stay null in single mode.
			/// </summary>
			private	void	SetReferences()
			{
				_nameLabel							= _container.transform.FindObjectGetComponent< TextMeshProUGUI >(PATH_NAME_LABEL);
				string ticketPath					= isSingle ? PATH_TICKET_LABEL_SINGLE : PATH_TICKET_LABEL_MULTI;
				_ticketLabel						= _container.transform.FindObjectGetComponent< TextMeshProUGUI >(ticketPath);
				_itemOwnedLabel						= _container.transform.Find(PATH_IS_OWNED_LABEL);
				_itemImage 							= _container.transform.FindObjectGetComponent<Image>(PATH_IMAGE);

				if(!isSingle)
				{
					_removeButton						= _container.transform.FindObjectGetComponent<Button>(PATH_REMOVE_BUTTON);
				    _removeButtonEvents                 = _buttonFactory.Create(_removeButton.gameObject);

				    _removeButtonEvents.OnClick        += OnRemoveButton;
				    _removeButtonEvents.OnHold         += OnRemoveHold;
				}
			}

			/// <summary>
			/// Owned items in the multi layout show the owned label and hide the whole price group,
			/// the parent of the ticket label, not just the text.
			/// </summary>
			private	void	SetValues()
			{
				_nameLabel.SetText(_item.item.name);
				_ticketLabel.SetText(_item.item.tickets.ToString());
				if(!isSingle && _item.isOwned)
				{
					_itemOwnedLabel.gameObject.SetActive(true);
					_ticketLabel.transform.parent.gameObject.SetActive(false);
				}
			}

			/// <summary>
			/// The image and the name label both trigger the same item sound.
			/// </summary>
			private	void	SetPointerEvents()
			{
				_itemImagePointerHandler = _itemImage.gameObject.AddComponent< PointerEventHandler >();
				_itemImagePointerHandler.OnTapAction += OnItemTap;

				_itemNamePointerHandler = _nameLabel.gameObject.AddComponent< PointerEventHandler >();
				_itemNamePointerHandler.OnTapAction += OnItemTap;
			}


			/// <summary>
			/// The sound is registered under ITEM_AUDIO_TAG so that Cleanup can release every row
			/// sound by tag.
			/// </summary>
			private	void	OnItemTap()
			{
				_audioService.PlayRolloverSoundByPath( _item.audioPath, _item.audioPath, ITEM_AUDIO_TAG);
			}

			private	void	LoadImage()
			{
				string path = _imageService.GetFullPath(_item.storeImage);
				_imageService.LoadTexture(path, _itemImage, LoadImageSuccess, LoadImageFail);
			}

			/// <summary>
			/// Covers the whole texture with the pivot at the left edge and vertical middle.
			/// </summary>
			private	void	LoadImageSuccess(Texture2D texture)
			{
				_itemImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0.5f));
			}

			/// <summary>
			/// Logs the item name and the failure value, then hands the same path and image to
			/// UnloadTexture.
			/// </summary>
			private	void	LoadImageFail( string value )
			{
				Debug.LogErrorFormat("Failed to download item image {0}: {1}", _item.item.name, value);
				string path = _imageService.GetFullPath(_item.storeImage);
				_imageService.UnloadTexture(path, _itemImage, LoadImageSuccess, LoadImageFail);
			}

			/// <summary>
			/// Call only in multi mode: in single mode _removeButton is never set.
			/// </summary>
			public	void	SetShouldRemoveButtonBeShown( bool shouldShow )
			{
				_removeButton.gameObject.SetActive(shouldShow);
			}

			/// <summary>
			/// removeItem takes a list, so the single item is wrapped in a one-element list.
			/// </summary>
			private	void	OnRemoveButton()
			{
				List< IItemSku > itemsToRemove = new List< IItemSku >();
				itemsToRemove.Add(_item);
				removeItem(itemsToRemove);
			}

			/// <summary>
			/// Plays the id set through SetRemoveVO, which the modal sets only in multi mode.
			/// </summary>
			private	void	OnRemoveHold()
			{
				_audioService.PlaySoundById(_removeVO);
			}

			/// <summary>
			/// Cleanup runs before the container is destroyed, while the image and handlers still
			/// exist.
			/// </summary>
			public	void	DestroyRow()
			{
				Cleanup();
				GameObject.Destroy(_container);
			}

			public	void	SetRemoveVO( string vo )
			{
				_removeVO = vo;
			}

			/// <summary>
			/// The row prefab's root must carry an Image, which is the one tinted.
			/// </summary>
			public	void	SetBackgroundColor( Color color )
			{
				_container.GetComponent< Image >().color = color;
			}

			/// <summary>
			/// Nulls both services at the end, so the row cannot load, play or clean up again
			/// afterwards.
			/// </summary>
			public void Cleanup()
			{
				string path = _imageService.GetFullPath(_item.storeImage);
				_imageService.UnloadTexture(path, _itemImage, LoadImageSuccess, LoadImageFail);

				_itemImagePointerHandler.OnTapAction -= OnItemTap;

				if(!isSingle)
				{
				    _removeButtonEvents.OnClick        -= OnRemoveButton;
				    _removeButtonEvents.OnHold         -= OnRemoveHold;
				}

				_audioService.StopSoundById(_item.audioPath);
				_audioService.ReleaseSoundByTag(ITEM_AUDIO_TAG);

				_imageService			= null;
				_audioService			= null;
			}
		}
	}
}
